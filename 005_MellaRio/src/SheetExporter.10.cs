/*
 * Styles a grid of workbook cells in a fixed order of passes, mostly through
 * CellWriter4.CopyRecordToTableByIndex. Each write sends one cell from workbook.Cells, a
 * CellStyle5, a new BorderStyle5 with selected flags set, a chunk size and the matching
 * CellFlagTables entry. The three Recalculate methods each get a SheetContext3 from the workbook
 * and call CellAccessor for one style per pass. Which cells are styled depends on workbook offsets
 * and header and footer counts. Column labels (columnLabels) and row keys (rowKeys) are looked up
 * by their offset from the first data column or row. LinkAdjacentCells is separate: it copies
 * borders between neighbouring cells by weight.
 */
using System;
using System.Collections;

internal partial class SheetExporter
{
	/// <summary>
	/// Runs a long chain of style-then-write passes. When Headers().aqsv() is above 1, it then
	/// applies per-column label rules to header rows 1 to 3.
	/// </summary>
	private void RecalculateFormulas()
	{
		int keyLength = 1;
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		CellStyle5 footerStyle = CellAccessor.atjl(context);
		WriteFooterRows(footerStyle);
		WriteFooterColumns(footerStyle);
		CellStyle5 columnStyle = CellAccessor.atjm(context);
		WriteColumnRecords(columnStyle);
		CellStyle5 columnSpanStyle = CellAccessor.atjn(context);
		WriteSpanAlongColumns(columnSpanStyle);
		CellStyle5 rowSpanStyle = CellAccessor.atjo(context);
		WriteSpanAlongRows(rowSpanStyle);
		CellStyle5 headerStyle = CellAccessor.atjp(context);
		int firstColumn = workbook.BottomOffset - workbook.EndRow;
		// The header pass writes row 1 when Headers().aqsv() is positive and row 0 otherwise.
		int headerRow = 0;
		if (workbook.Headers().aqsv() > 0)
		{
			headerRow = 1;
		}
		for (int column = firstColumn; column < columnCount2; column++)
		{
			BorderStyle5 border = new BorderStyle5();
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[headerRow, column], headerStyle, border, 22, CellFlagTables[headerRow, column]);
		}
		CellStyle5 blockStyle = CellAccessor.atjq(context);
		BuildBlocks(blockStyle, blockStyle, blockStyle);
		CellStyle5 rowLabelStyle = CellAccessor.atjr(context);
		WriteRowLabelCells(rowLabelStyle);
		CellStyle5 taggedStyle = CellAccessor.atjs(context);
		WriteTaggedCells(taggedStyle);
		CellStyle5 labeledStyle = CellAccessor.atjt(context);
		WriteLabeledRows(labeledStyle, labeledStyle, labeledStyle);
		int firstRow = workbook.CaretRow - workbook.StartRow;
		firstColumn = workbook.BottomOffset - workbook.EndRow;
		CellStyle5 rangeStyle = CellAccessor.atju(context);
		FillRange(rangeStyle, firstRow, firstColumn, true);
		FillRange(rangeStyle, firstRow, 0, true);
		CellStyle5 rangeRowStyle = CellAccessor.atjv(context);
		CellStyle5 rangeEdgeStyle = CellAccessor.atjw(context);
		WriteRangeRows(rangeRowStyle, rangeEdgeStyle, rangeEdgeStyle);
		bool inRange = CheckValueRange(workbook.Footers());
		CellStyle5 columnsStyle = CellAccessor.atjx(context, inRange);
		BuildColumns(columnsStyle, columnsStyle, columnsStyle);
		if (inRange)
		{
			CellStyle5 cellRangeStyle = CellAccessor.atko(context);
			WriteCellRange(cellRangeStyle);
		}
		CellStyle5 headerCellStyle = CellAccessor.atcj(context);
		ApplyHeaderCells(headerCellStyle);
		CellStyle5 topEdgeStyle = CellAccessor.atjy(context);
		WriteTopEdge(topEdgeStyle);
		CellStyle5 leftEdgeStyle = CellAccessor.atjz(context);
		WriteLeftEdge(leftEdgeStyle);
		// The label rules below read header rows 2 and 3, so they are skipped unless
		// Headers().aqsv() exceeds 1.
		if (workbook.Headers().aqsv() <= 1)
		{
			return;
		}
		rangeStyle = CellAccessor.atju(context);
		CellStyle5 secondStyle = CellAccessor.atka(context);
		CellStyle5 thirdStyle = CellAccessor.atkb(context);
		int labelRow = workbook.CaretRow - workbook.StartRow;
		firstColumn = workbook.BottomOffset - workbook.EndRow;
		for (int column = firstColumn; column < columnCount2; column++)
		{
			// columnLabels is keyed by the boxed column offset from firstColumn. A missing key
			// yields null, and that column is skipped.
			string label = (string) columnLabels[(object) (column - firstColumn)];
			if (label == null)
			{
				continue;
			}
			if (label.StartsWith(("function".Substring(0, keyLength) + spr3356.atpw("ңҤҩҨ"))))
			{
				string expression = label.Substring(("function".Substring(0, keyLength) + spr3356.atpw("ңҤҩҨ")).Length);
				// The text after the prefix is split on '+' into integers. For example, a
				// remainder of "2+3+0" gives parts [2, 3, 0].
				int[] parts = ParseIntegers(expression.Split(new char[] { '+' }));
				if (parts[0] == 1)
				{
					FillRange(rangeStyle, 1, column, true);
				}
				if (workbook.Headers().aqsv() >= 3 && parts[1] == 2)
				{
					BorderStyle5 border = new BorderStyle5();
					border.tlk = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[2, column], secondStyle, border, ChunkSize, CellFlagTables[2, column]);
				}
				// parts[2] is read before parts[1] here, so with four or more header rows a
				// matching label must carry at least three numbers. With parts [2, 3, 0] and four
				// headers, this styles row 3 and the parts[0] == 2 block styles row 2.
				if (workbook.Headers().aqsv() >= 4 && (parts[2] == 3 || parts[1] == 3))
				{
					BorderStyle5 border = new BorderStyle5();
					border.tlk = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[3, column], thirdStyle, border, ChunkSize, CellFlagTables[3, column]);
				}
				if (workbook.Headers().aqsv() >= 3 && parts[0] == 2)
				{
					BorderStyle5 border = new BorderStyle5();
					border.tlk = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[2, column], secondStyle, border, ChunkSize, CellFlagTables[2, column]);
					FillRange(secondStyle, labelRow, column, true);
				}
				if (workbook.Headers().aqsv() >= 4 && parts[0] == 3)
				{
					BorderStyle5 border = new BorderStyle5();
					border.tlk = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[3, column], thirdStyle, border, ChunkSize, CellFlagTables[3, column]);
					FillRange(thirdStyle, labelRow, column, true);
				}
			}
			else if (label == ("function".Substring(0, keyLength) + spr3356.atpw("ңҤҩҨ")))
			{
				FillRange(rangeStyle, 1, column, true);
			}
		}
	}
	/// <summary>
	/// Runs the same kind of pass chain as RecalculateFormulas, but with a different set of
	/// CellAccessor styles. It adds the grid block, cell record and band passes and ends with
	/// ApplyRowFormula.
	/// </summary>
	private void RecalculateDependents()
	{
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		CellStyle5 gridStyle = CellAccessor.atkd(context);
		WriteGridBlocks(gridStyle);
		CellStyle5 footerStyle = CellAccessor.atke(context);
		WriteFooterRows(footerStyle);
		CellStyle5 columnStyle = CellAccessor.atkf(context);
		WriteColumnRecords(columnStyle);
		CellStyle5 cellStyle = CellAccessor.atcm(context);
		WriteCellRecords(cellStyle);
		CellStyle5 bandStyle = CellAccessor.atcl(context);
		WriteBandCells(bandStyle);
		CellStyle5 columnSpanStyle = CellAccessor.atkg(context);
		WriteSpanAlongColumns(columnSpanStyle);
		CellStyle5 rowSpanStyle = CellAccessor.atkh(context);
		WriteSpanAlongRows(rowSpanStyle);
		CellStyle5 blockStyle = CellAccessor.atki(context);
		BuildBlocks(blockStyle, blockStyle, blockStyle);
		CellStyle5 rowLabelStyle = CellAccessor.atkj(context);
		WriteRowLabelCells(rowLabelStyle);
		CellStyle5 labeledStyle = CellAccessor.atkk(context);
		WriteLabeledRows(labeledStyle, labeledStyle, labeledStyle);
		CellStyle5 rangeStyle = CellAccessor.atkl(context);
		WriteRangeRows(rangeStyle, rangeStyle, rangeStyle);
		bool inRange = CheckValueRange(workbook.Footers());
		CellStyle5 columnsStyle = CellAccessor.atck(context, inRange);
		BuildColumns(columnsStyle, columnsStyle, columnsStyle);
		if (inRange)
		{
			CellStyle5 cellRangeStyle = CellAccessor.atko(context);
			WriteCellRange(cellRangeStyle);
		}
		CellStyle5 topEdgeStyle = CellAccessor.atkm(context);
		WriteTopEdge(topEdgeStyle);
		CellStyle5 leftEdgeStyle = CellAccessor.atkn(context);
		WriteLeftEdge(leftEdgeStyle);
		CellStyle5 formulaStyle = CellAccessor.atco(context);
		ApplyRowFormula(formulaStyle);
	}
	/// <summary>
	/// Styles only the footer rows and columns, with a single shared style.
	/// </summary>
	private void RecalculateSelection()
	{
		SheetContext3 context = workbook.Context.tke.lnk().afnx();
		CellStyle5 footerStyle = CellAccessor.atkr(context);
		WriteFooterRows(footerStyle);
		WriteFooterColumns(footerStyle);
	}
	/// <summary>
	/// For each labelled column whose label has this prefix and whose first number is 1, styles
	/// that column from row 1 to the last row. It does nothing unless Headers().aqsv() exceeds 1.
	/// </summary>
	private void ApplyRowFormula(CellStyle5 style)
	{
		if (workbook.Headers().aqsv() > 1)
		{
			int firstColumn = workbook.BottomOffset - workbook.EndRow;
			int column = firstColumn;
			for ( ; column < columnCount2; column++)
			{
				string label = (string) columnLabels[(object) (column - firstColumn)];
				if (label != null)
				{
					if (label.StartsWith(("function".Substring(0, 9) + spr3356.atpw("ҝҤҩҪӃӆӒ"))))
					{
						int[] parts = ParseIntegers(label.Substring(("function".Substring(0, 9) + spr3356.atpw("ҝҤҩҪӃӆӒ")).Length).Split(new char[] { '+' }));
						if (parts[0] == 1)
						{
							FillRange(style, 1, column, true);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Styles every cell of row 0. SetFlagsForMerge sets the border flags first; tli and tlj are
	/// then set afterwards, so they end up true whatever the merge step chose.
	/// </summary>
	private void FillTopRow(CellStyle5 style)
	{
		for ( int column = 0; column < columnCount2; column++)
		{
			BorderStyle5 border = new BorderStyle5();
			SetFlagsForMerge(border, column, 0, columnCount2 - 1);
			border.tli = true;
			border.tlj = true;
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[0, column], style, border, ChunkSize, CellFlagTables[0, column]);
		}
	}
	/// <summary>
	/// Styles the last cell of row 0 with all four border flags set, which requires columnCount2 to
	/// be at least 1.
	/// </summary>
	private void FillLastCell(CellStyle5 style)
	{
		BorderStyle5 border = new BorderStyle5();
		border.tli = true;
		border.tlj = true;
		border.tlk = true;
		border.tll = true;
		CellWriter4.CopyRecordToTableByIndex(workbook.Cells[0, columnCount2 - 1], style, border, ChunkSize, CellFlagTables[0, columnCount2 - 1]);
	}
	/// <summary>
	/// When footers exist, styles one cell in column BottomOffset - 1 - EndRow, which lies just
	/// left of the firstColumn used elsewhere. The cell is styled for each keyed row whose last
	/// parsed number equals Footers().aqsv(). For example, a key ending in "1+3" with three footers
	/// qualifies.
	/// </summary>
	private void ApplyFormulaByRow(CellStyle5 style)
	{
		if (workbook.Footers().aqsv() > 0)
		{
			int lastColumn = workbook.BottomOffset - 1 - workbook.EndRow;
			int firstRow = workbook.CaretRow - workbook.StartRow;
			int row = firstRow;
			for ( ; row < columnCount; row++)
			{
				string key = (string) rowKeys[(object) (row - firstRow)];
				if (key != null)
				{
					if (key.StartsWith(("function".Substring(0, 18) + spr3356.atpw("ң"))))
					{
						int[] parts = ParseIntegers(key.Substring(("function".Substring(0, 18) + spr3356.atpw("ң")).Length).Split(new char[] { '+' }));
						if (parts[parts.Length - 1] == workbook.Footers().aqsv())
						{
							BorderStyle5 border = new BorderStyle5();
							CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, lastColumn], style, border, ChunkSize, CellFlagTables[row, lastColumn]);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// When Footers().aqsv() exceeds 1, styles the whole row, across every column with tli set, for
	/// each keyed row whose first parsed number is 1.
	/// </summary>
	private void ApplyColumnArray(CellStyle5 style)
	{
		if (workbook.Footers().aqsv() > 1)
		{
			int firstRow = workbook.CaretRow - workbook.StartRow;
			int row = firstRow;
			for ( ; row < columnCount; row++)
			{
				// rowKeys is keyed by the boxed row offset from firstRow. Rows without a key give
				// null and are skipped.
				string key = (string) rowKeys[(object) (row - firstRow)];
				if (key != null)
				{
					if (key.StartsWith(("function".Substring(0, 16) + spr3356.atpw("Ҟҥ"))))
					{
						int[] parts = ParseIntegers(key.Substring(("function".Substring(0, 16) + spr3356.atpw("Ҟҥ")).Length).Split(new char[] { '+' }));
						if (parts[0] == 1)
						{
							for ( int column = 0; column < columnCount2; column++)
							{
								BorderStyle5 border = new BorderStyle5();
								border.tli = true;
								CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, ChunkSize, CellFlagTables[row, column]);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// For each column whose label has this prefix, styles every row from firstRow to columnCount -
	/// 1 with a default border.
	/// </summary>
	private void ApplyHeaderCells(CellStyle5 style)
	{
		int firstColumn = workbook.BottomOffset - workbook.EndRow;
		int firstRow = workbook.CaretRow - workbook.StartRow;
		int column = firstColumn;
		for ( ; column < columnCount2; column++)
		{
			string label = (string) columnLabels[(object) (column - firstColumn)];
			if (label != null)
			{
				if (label.StartsWith(("function".Substring(0, 4) + spr3356.atpw("Ҩң"))))
				{
					int row = firstRow;
					for ( ; row < columnCount; row++)
					{
						BorderStyle5 border = new BorderStyle5();
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, ChunkSize, CellFlagTables[row, column]);
					}
				}
			}
		}
	}
	/// <summary>
	/// Styles every cell from firstColumn and firstRow onward, except those in rows whose key
	/// matches.
	/// </summary>
	private void ApplyRowCells(CellStyle5 style)
	{
		int keyLength = 7;
		int firstColumn = workbook.BottomOffset - workbook.EndRow;
		int firstRow = workbook.CaretRow - workbook.StartRow;
		int column = firstColumn;
		for ( ; column < columnCount2; column++)
		{
			int row = firstRow;
			for ( ; row < columnCount; row++)
			{
				string key = (string) rowKeys[(object) (row - firstRow)];
				// By operator precedence, a cell is styled when its key is null, or when the key
				// neither starts with the first prefix nor equals the second string.
				if (key == null || !key.StartsWith(("function".Substring(0, keyLength) + spr3356.atpw("Ҳұ"))) && key != ("function".Substring(0, keyLength) + spr3356.atpw("ҳҰ")))
				{
					BorderStyle5 border = new BorderStyle5();
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, ChunkSize, CellFlagTables[row, column]);
				}
			}
		}
	}
	/// <summary>
	/// Styles one column from startRow through lastRow, with tlk set on each border. For example,
	/// with columnCount 10 and startRow 1, rows 1 to 9 are styled. If startRow is past lastRow,
	/// nothing is written.
	/// </summary>
	private void FillRange(CellStyle5 style, int startRow, int column, bool fullRange)
	{
		int lastRow = columnCount - 1;
		// Trimming applies only when fullRange is false and workbook.gch() is true. Outside
		// Compact mode it drops one row; in Compact mode with more than one footer it drops
		// DataRecords().aqsv() rows. Every call shown here passes true.
		if (!fullRange && workbook.gch())
		{
			if (mode != LayoutMode.Compact)
			{
				lastRow--;
			}
			else if (workbook.Footers().aqsv() > 1)
			{
				lastRow -= workbook.DataRecords().aqsv();
			}
		}
		for (int row = startRow; row <= lastRow; row++)
		{
			BorderStyle5 border = new BorderStyle5();
			border.tlk = true;
			CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, column], style, border, ChunkSize, CellFlagTables[row, column]);
		}
	}
	/// <summary>
	/// Returns false as soon as any part's qnk() is true, and true otherwise, including for an
	/// empty list. The result chooses the BuildColumns style and whether WriteCellRange runs.
	/// </summary>
	private bool CheckValueRange(ArrayPartList parts)
	{
		for (int index = 0; index < parts.aqsv(); index++)
		{
			if (parts.aqsu(index).qnk())
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// First compares each vertical pair of cells, then each horizontal pair, starting from index 1
	/// so that every cell has a neighbour above or to the left. When one side's apbg flag is set
	/// and its weight is strictly greater, bbbk on the neighbour's facing border is called with
	/// that side's border, and apbj marks the neighbour's flag. The weights table is not updated,
	/// so later checks still compare the original weights. With equal weights nothing is copied.
	/// </summary>
	private void LinkAdjacentCells(CellStyle5[,] cells, Hashtable[,] weights, int rowCount, int colCount)
	{
		for (int row = 1; row < rowCount; row++)
		{
			for (int col = 0; col < colCount; col++)
			{
				// Example: a lower top weight of 3 against an upper bottom weight of 1 copies the
				// lower border upward. The reverse check that follows then compares 1 > 3 and does
				// nothing.
				if (cells[row, col].apbg(RecordFlag.TopBorder) && (int) weights[row, col][BorderSide2.Top] > (int) weights[row - 1, col][BorderSide2.Bottom])
				{
					cells[row - 1, col].apbq().aazn(BorderSide2.Bottom).bbbk(cells[row, col].apbq().aazn(BorderSide2.Top));
					cells[row - 1, col].apbj(RecordFlag.BottomBorder);
				}
				if (cells[row - 1, col].apbg(RecordFlag.BottomBorder) && (int) weights[row - 1, col][BorderSide2.Bottom] > (int) weights[row, col][BorderSide2.Top])
				{
					cells[row, col].apbq().aazn(BorderSide2.Top).bbbk(cells[row - 1, col].apbq().aazn(BorderSide2.Bottom));
					cells[row, col].apbj(RecordFlag.TopBorder);
				}
			}
		}
		for (int row = 0; row < rowCount; row++)
		{
			for (int col = 1; col < colCount; col++)
			{
				if (cells[row, col].apbg(RecordFlag.LeftBorder) && (int) weights[row, col][BorderSide2.Left] > (int) weights[row, col - 1][BorderSide2.Right])
				{
					cells[row, col - 1].apbq().aazn(BorderSide2.Right).bbbk(cells[row, col].apbq().aazn(BorderSide2.Left));
					cells[row, col - 1].apbj(RecordFlag.RightBorder);
				}
				if (cells[row, col - 1].apbg(RecordFlag.RightBorder) && (int) weights[row, col - 1][BorderSide2.Right] > (int) weights[row, col][BorderSide2.Left])
				{
					cells[row, col].apbq().aazn(BorderSide2.Left).bbbk(cells[row, col - 1].apbq().aazn(BorderSide2.Right));
					cells[row, col].apbj(RecordFlag.LeftBorder);
				}
			}
		}
	}
}
