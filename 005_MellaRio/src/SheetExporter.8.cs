/*
 * Three methods style the exported sheet's cells, each for a different layout. Each one gets a
 * SheetContext3 from the workbook, asks CellAccessor for styles, and passes them to the shared
 * writer helpers in a fixed order. Then it scans columnLabels, and in BuildCells also rowKeys, for
 * labels that begin with the marker string from RecordTableEnumerator.b and its stringKey. For
 * each such label it takes the integers from the rest of the label, split on '+', and when the
 * first one is 1 it applies ranges, borders or extra styles. Columns are indexed from BottomOffset
 * - EndRow and rows from CaretRow - StartRow, so columnLabels and rowKeys are read at
 * offset-relative positions.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
	private void BuildCells()
	{
		// The key picks which marker string RecordTableEnumerator.b returns for this method; the
		// other methods use 5 and 3.
		int stringKey = 18;
		// All style lookups below take this same context, so it is fetched once per method.
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		WriteGridBlocks(CellAccessor.atfb(context));
		WriteFooterRows(CellAccessor.atfc(context));
		WriteBandCells(CellAccessor.atcl(context));
		WriteColumnRecords(CellAccessor.atfd(context));
		WriteSpanAlongColumns(CellAccessor.atfe(context));
		WriteSpanAlongRows(CellAccessor.atff(context));
		CellStyle5 blockStyle = CellAccessor.atfg(context);
		BuildBlocks(blockStyle, blockStyle, blockStyle);
		BuildColumns(null, CellAccessor.atfo(context), null);
		WritePrefixedCells(CellAccessor.atfh(context));
		WriteRangeRows(CellAccessor.atfi(context), CellAccessor.atfj(context), null);
		WriteRowLabelCells(CellAccessor.atfk(context));
		WriteRowsWithPrefix(CellAccessor.atde(context));
		WriteTopEdge(CellAccessor.atfl(context));
		WriteLeftEdge(CellAccessor.atfn(context));
		WriteRowBlock(CellAccessor.atfm(context), false);
		// First data row, used both as the FillRange row and as the base for indexing rowKeys.
		int rowOffset = workbook.CaretRow - workbook.StartRow;

		// Column spans are only built when Headers().aqsv() is at least 2.
		if (workbook.Headers().aqsv() >= 2)
		{
			// columnLabels is indexed by column minus this offset, so column starts at the offset
			// and index 0 is the first labelled column.
			int columnOffset = workbook.BottomOffset - workbook.EndRow;
			int column = columnOffset;
			bool open = false;
			CellStyle5 rangeStyle = CellAccessor.atfr(context);
			// Columns that are unmarked, or whose first value is not 1, get a plain FillRange and
			// are skipped. The first marked column with value 1 only opens a span. The next one
			// closes it and styles the columns that follow. Example with columns 0 to 5, value-1
			// markers at 1 and 3 and a label equal to the bare marker at 5: column 1 opens, column
			// 3 scans to end = 5, columns 3 and 4 are styled, column 5 gets a plain fill, and
			// column becomes 6.
			while (column < columnCount2)
			{
				string label = (string)columnLabels[column - columnOffset];
				if (label == null || !label.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					FillRange(rangeStyle, rowOffset, column, false);
					column++;
					continue;
				}
				int[] values = ParseIntegers(label.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
				if (values[0] != 1)
				{
					FillRange(rangeStyle, rowOffset, column, false);
					column++;
					continue;
				}
				if (!open)
				{
					FillRange(rangeStyle, rowOffset, column, true);
					open = true;
					column++;
					continue;
				}

				open = false;
				// The span runs until a column whose label equals the marker exactly, or another
				// marker whose first value is 1.
				int end = column + 1;
				while (end < columnCount2)
				{
					string nextLabel = (string)columnLabels[end - columnOffset];
					if (nextLabel != null)
					{
						if (nextLabel == RecordTableEnumerator.b("", stringKey))
						{
							break;
						}
						if (nextLabel.StartsWith(RecordTableEnumerator.b("", stringKey)))
						{
							int[] nextValues = ParseIntegers(nextLabel.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
							if (nextValues[0] == 1)
							{
								break;
							}
						}
					}
					end++;
				}
				// If no terminating column was found, end is clamped to the last column so the
				// FillRange after the loop stays in range.
				if (end == columnCount2)
				{
					end = columnCount2 - 1;
				}

				CellStyle5 firstStyle = CellAccessor.atfp(context);
				CellStyle5 otherStyle = CellAccessor.atfq(context);
				for (int current = column; current < end; current++)
				{
					if (current != column)
					{
						FillRange(rangeStyle, rowOffset, current, false);
					}
					else
					{
						FillRange(rangeStyle, rowOffset, current, true);
					}
					BorderStyle5 border = new BorderStyle5();
					// The border is made once per column and reused for row 1 and every data row
					// of that column.
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[1, current], firstStyle, border, 3, CellFlagTables[1, current]);
					string currentLabel = (string)columnLabels[current - columnOffset];
					CellStyle5 style;
					// Marked columns inside the span use otherStyle and plain columns use
					// firstStyle. Row 1 always uses firstStyle.
					if (currentLabel != null && currentLabel.StartsWith(RecordTableEnumerator.b("", stringKey)))
					{
						style = otherStyle;
					}
					else
					{
						style = firstStyle;
					}
					for (int row = rowOffset; row < columnCount; row++)
					{
						string rowKey = (string)rowKeys[row - rowOffset];
						if (rowKey != null)
						{
							if (rowKey == RecordTableEnumerator.b("", stringKey))
							{
								continue;
							}
							if (rowKey == RecordTableEnumerator.b("", stringKey))
							{
								continue;
							}
						}
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, current], style, border, 3, CellFlagTables[row, current]);
					}
				}
				FillRange(rangeStyle, rowOffset, end, false);
				// Resume after end, because end has already had its plain FillRange.
				column = end + 1;
			}
		}

		// Rows whose key is a marker with first value 1 get totalStyle across every column,
		// starting at column 0 rather than at columnOffset.
		for (int row = rowOffset; row < columnCount; row++)
		{
			string rowKey = (string)rowKeys[row - rowOffset];
			if (rowKey == null || !rowKey.StartsWith(RecordTableEnumerator.b("", stringKey)))
			{
				continue;
			}
			int[] values = ParseIntegers(rowKey.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
			if (values[0] != 1)
			{
				continue;
			}
			CellStyle5 totalStyle = CellAccessor.atfs(context);
			for (int column = 0; column < columnCount2; column++)
			{
				BorderStyle5 border = new BorderStyle5();
				border.tli = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], totalStyle, border, ChunkSize, CellFlagTables[row, column]);
			}
		}
	}

	private void WriteRowSpans()
	{
		int stringKey = 5;
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		WriteFooterRows(CellAccessor.atft(context));
		WriteFooterColumns(CellAccessor.atfu(context));
		WriteColumnRecords(CellAccessor.atfv(context));
		WriteSpanAlongColumns(CellAccessor.atgb(context));
		WriteSpanAlongRows(CellAccessor.atgc(context));
		CellStyle5 labelStyle = CellAccessor.atfw(context);
		WriteLabeledRows(labelStyle, labelStyle, labelStyle);
		CellStyle5 headerStyle = CellAccessor.atfx(context);
		int columnOffset = workbook.BottomOffset - workbook.EndRow;
		// When Headers().aqsv() is positive the header cells go on row 1 instead of row 0.
		int headerRow = 0;
		if (workbook.Headers().aqsv() > 0)
		{
			headerRow = 1;
		}

		// A column is marked when its label is a marker with first value 1, or when it equals the
		// marker exactly.
		for (int column = columnOffset; column < columnCount2; column++)
		{
			bool marked = false;
			string label = (string)columnLabels[column - columnOffset];
			if (label != null)
			{
				if (label.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					int[] values = ParseIntegers(label.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
					if (values[0] == 1)
					{
						marked = true;
					}
				}
				else if (label == RecordTableEnumerator.b("", stringKey))
				{
					marked = true;
				}
				else if (label == RecordTableEnumerator.b("", stringKey))
				{
					marked = true;
				}
			}
			if (marked)
			{
				BorderStyle5 border = new BorderStyle5();
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[headerRow, column], headerStyle, border, 22, CellFlagTables[headerRow, column]);
			}
		}

		CellStyle5 blockStyle = CellAccessor.atfy(context);
		CellStyle5 innerStyle = CellAccessor.atfz(context);
		BuildBlocks(blockStyle, innerStyle, innerStyle);
		WriteTaggedCells(CellAccessor.atga(context));
		BuildColumns(CellAccessor.atgd(context), null, null);

		if (workbook.Footers().aqsv() > 1)
		{
			// The footer band starts one column before columnOffset, on the row just above the
			// first data row. Each of its cells gets a border with tlj set.
			int startColumn = workbook.BottomOffset - 1 - workbook.EndRow;
			int footerRow = workbook.CaretRow - workbook.StartRow - 1;
			CellStyle5 footerStyle = CellAccessor.atgi(context);
			for (int column = startColumn; column < columnCount2; column++)
			{
				BorderStyle5 border = new BorderStyle5();
				border.tlj = true;
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[footerRow, column], footerStyle, border, 22, CellFlagTables[footerRow, column]);
			}
		}

		// Both calls take the same atci style, so row cells and row formulas share one look.
		ApplyRowCells(CellAccessor.atci(context));
		ApplyFormulaByRow(CellAccessor.atci(context));
		WriteRangeRows(CellAccessor.atge(context), null, null);
		CellStyle5 nestedStyle = CellAccessor.atgf(context);
		WriteNestedRows(null, nestedStyle, nestedStyle);
		// Offsets are computed again after the helper calls and then used for the arrow fills.
		columnOffset = workbook.BottomOffset - workbook.EndRow;
		int rowOffset = workbook.CaretRow - workbook.StartRow;
		CellStyle5 firstArrow = CellAccessor.atck(context, (ArrowType)1);
		CellStyle5 secondArrow = CellAccessor.atck(context, (ArrowType)2);
		CellStyle5 thirdArrow = CellAccessor.atck(context, (ArrowType)5);
		// The first arrow style always goes at the corner cell made by the two offsets.
		FillRange(firstArrow, rowOffset, columnOffset, true);

		if (workbook.Headers().aqsv() > 1)
		{
			for (int column = columnOffset; column < columnCount2; column++)
			{
				string label = (string)columnLabels[column - columnOffset];
				if (label == null || !label.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					continue;
				}
				int[] values = ParseIntegers(label.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
				if (values[0] == 1)
				{
					FillRange(secondArrow, 1, column, true);
				}
				// If the marker suffix is "1+2", the first integer draws the second arrow on row 1
				// and the second integer draws the third arrow on row 2. A suffix that starts with
				// 2 draws only the third arrow.
				if (values[0] == 2 || (values.Length >= 2 && values[1] == 2))
				{
					FillRange(thirdArrow, 2, column, true);
				}
			}
		}

		WriteLeftEdge(CellAccessor.atgg(context));
		WriteTopEdge(CellAccessor.atgh(context));
	}

	private void WriteColumnSpans()
	{
		int stringKey = 3;
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		WriteGridBlocks(CellAccessor.atgk(context));
		CellStyle5 footerStyle = CellAccessor.atgl(context);
		// One footer style is shared by footer rows and footer columns.
		WriteFooterRows(footerStyle);
		WriteFooterColumns(footerStyle);
		WriteBandCells(CellAccessor.atgm(context));
		WriteColumnRecords(CellAccessor.atgn(context));
		WriteSpanAlongColumns(CellAccessor.atgo(context));
		WriteSpanAlongRows(CellAccessor.atgp(context));
		CellStyle5 headerStyle = CellAccessor.atgq(context);
		int columnOffset = workbook.BottomOffset - workbook.EndRow;
		int headerRow = 0;
		if (workbook.Headers().aqsv() > 0)
		{
			headerRow = 1;
		}

		// Unlike WriteRowSpans, every header cell from columnOffset onward is styled here, not
		// only the marked ones.
		for (int column = columnOffset; column < columnCount2; column++)
		{
			BorderStyle5 border = new BorderStyle5();
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[headerRow, column], headerStyle, border, 22, CellFlagTables[headerRow, column]);
		}

		CellStyle5 labelStyle = CellAccessor.atgr(context);
		WriteLabeledRows(labelStyle, labelStyle, labelStyle);
		WriteRowBlock(CellAccessor.atgs(context), true);
		CellStyle5 columnStyle = CellAccessor.atgt(context);
		BuildColumns(columnStyle, columnStyle, columnStyle);
		CellStyle5 rangeStyle = CellAccessor.atgu(context);
		CellStyle5 rangeInnerStyle = CellAccessor.atgv(context);
		WriteRangeRows(rangeStyle, rangeInnerStyle, rangeInnerStyle);
		// WriteCellRange runs only when CheckValueRange accepts the footers.
		bool inRange = CheckValueRange(workbook.Footers());
		if (inRange)
		{
			WriteCellRange(CellAccessor.atko(context));
		}
		WriteRowLabelCells(CellAccessor.athb(context));
		WriteTopEdge(CellAccessor.atgy(context));
		WriteLeftEdge(CellAccessor.atgx(context));

		// The marker pass needs more than one header level, because it writes to header row 1.
		if (workbook.Headers().aqsv() <= 1)
		{
			return;
		}

		CellStyle5 spanStyle = CellAccessor.atgz(context);
		CellStyle5 alternateStyle = CellAccessor.atha(context);
		columnOffset = workbook.BottomOffset - workbook.EndRow;
		for (int column = columnOffset; column < columnCount2; column++)
		{
			string label = (string)columnLabels[column - columnOffset];
			if (label == null)
			{
				continue;
			}
			// Markers with first value 1, and labels equal to the bare marker, get spanStyle on
			// row 1.
			if (label.StartsWith(RecordTableEnumerator.b("", stringKey)))
			{
				int[] values = ParseIntegers(label.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
				if (values[0] == 1)
				{
					FillRange(spanStyle, 1, column, true);
				}
			}
			else if (label == RecordTableEnumerator.b("", stringKey))
			{
				FillRange(spanStyle, 1, column, true);
			}
			else if (label == RecordTableEnumerator.b("", stringKey))
			{
				FillRange(alternateStyle, 1, column, true);
			}
		}
	}
}
