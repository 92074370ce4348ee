/*
 * Partial class that writes three styled sheet blocks (cell, summary and header) through three
 * parallel methods. Each method gets one SheetContext3 from atos, then calls a fixed chain of
 * steps: fetch a CellStyle4 from CellAccessor for that context and pass it to a writer helper. The
 * later steps read level formats from atpo (per column) and atpm (per row). Each format is a
 * marker prefix followed by '+'-separated integers. Those levels decide which cells in atos.fzy
 * and cellTables get a style or a direct CellWriter3.hbh write. Each method uses its own marker,
 * though all three share the same parsing pattern.
 */
using System;

internal partial class SheetRecordWriter2
{
	/// <summary>
	/// Builds the cell block by fetching one style per step and handing it to a helper, in a fixed
	/// order, then adds level-driven writes for the header row, the last column and row/column
	/// crossings.
	/// </summary>
	private void WriteCellBlock()
	{
		int firstRow;
		int firstColumn;
		// The context is fetched once, and every CellAccessor lookup below takes the same one.
		SheetContext3 context = atos.fyc.tjp.lmv().afnh();
		CellStyle4 cellStyle = CellAccessor.atgl(context);
		atrt(cellStyle);
		atru(cellStyle);
		CellStyle4 columnStyle = CellAccessor.atgm(context);
		FillColumnBands(columnStyle);
		CellStyle4 footerStyle = CellAccessor.atgn(context);
		atrp(footerStyle);
		CellStyle4 mainStyle = CellAccessor.atgo(context);
		atro(mainStyle);

		if (atos.gbd().aqsf() >= 2)
		{
			CellStyle4 headerStyle = CellAccessor.atgp(context);
			// firstColumn is the offset of atpo: atpo[0] describes column firstColumn, so the
			// lists are read with column - firstColumn.
			firstColumn = atos.fyr - atos.fyn;
			int row = 1;
			for (int column = firstColumn; column < columnCount; column++)
			{
				string format = (string)atpo[column - firstColumn];
				// A null format is not skipped here, so a column with no format still gets a
				// header cell; only formats equal to the marker are passed over.
				if (format != null
					&& (format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)
						|| format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
				{
					continue;
				}
				CellFormat5 cellFormat = new CellFormat5();
				// The header row is fixed at row 1, and atos.fzy and cellTables are always read
				// with the same [row, column] pair.
				CellWriter3.hbh(atos.fzy[row, column], headerStyle, cellFormat, 22, cellTables[row, column]);
			}
		}

		CellStyle4 spanStyle = CellAccessor.atgq(context);
		AppendRange(spanStyle, spanStyle, spanStyle);
		CellStyle4 rangeStyle = CellAccessor.atgr(context);
		atrr(rangeStyle);
		CellStyle4 prefixStyle = CellAccessor.atgs(context);
		CellStyle4 nestedStyle = CellAccessor.atgt(context);
		CellStyle4 innerStyle = CellAccessor.atgu(context);
		FillPrefixedCells(prefixStyle, nestedStyle, innerStyle);
		// Computed once: it selects the lead and tail style variants and later decides whether
		// WriteSheetRows runs.
		bool hasEmptyRow = HasEmptyRow(atos.gbe());
		CellStyle4 leadStyle = CellAccessor.atgv(context, hasEmptyRow);
		CellStyle4 tailStyle = CellAccessor.atgw(context, hasEmptyRow);
		AppendSpan(leadStyle, leadStyle, tailStyle);
		CellStyle4 namesStyle = CellAccessor.atbs(context);
		RenderRowNames(namesStyle);
		CellStyle4 indexStyle = CellAccessor.atha(context);
		SplitIndexList(indexStyle);
		CellStyle4 flagStyle = CellAccessor.atgz(context);
		atqk(flagStyle, false);
		CellStyle4 rowSpanStyle = CellAccessor.atgy(context);
		WriteRowSpan(rowSpanStyle);
		CellStyle4 optionStyle = CellAccessor.atgx(context);
		atqm(optionStyle, false);
		CellStyle4 markStyle = CellAccessor.athb(context);

		if (atos.gbe().aqsf() > 1)
		{
			// The first-column mark is applied only when gbe().aqsf() exceeds 1, at row fyq - fyl.
			ApplyCellStyles(markStyle, atos.fyq - atos.fyl, 0, true);
		}

		if (atos.gbd().aqsf() > 1)
		{
			firstColumn = atos.fyr - atos.fyn;
			for (int column = firstColumn; column < columnCount; column++)
			{
				string format = (string)atpo[column - firstColumn];
				if (format == null)
				{
					continue;
				}
				// The text after the prefix is split on '+', so a suffix of 1+3 gives levels {1,
				// 3}; levels[0] of 1 styles the row-1 cell of that column.
				if (format.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
				{
					string levelText = format.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19).Length);
					int[] levels = ParseIntegers(levelText.Split(new char[] { '+' }));
					if (levels[0] == 1)
					{
						ApplyCellStyles(markStyle, 1, column, true);
					}
				}
				else if (format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
				{
					ApplyCellStyles(markStyle, 1, column, true);
				}
			}
		}

		CellStyle4 trailingStyle = CellAccessor.athf(context);
		FillTrailingCells(trailingStyle);
		if (hasEmptyRow)
		{
			CellStyle4 rowsStyle = CellAccessor.atjx(context);
			WriteSheetRows(rowsStyle);
		}

		CellStyle4 cellRangeStyle = CellAccessor.athc(context);
		RenderCellRange(cellRangeStyle);
		// firstRow offsets atpm the same way firstColumn offsets atpo.
		firstRow = atos.fyq - atos.fyl;
		for (int row = firstRow; row < rowCount; row++)
		{
			string format = (string)atpm[row - firstRow];
			if (format == null
				|| !format.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
			{
				continue;
			}
			string levelText = format.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19).Length);
			int[] levels = ParseIntegers(levelText.Split(new char[] { '+' }));
			// A row is written only if its levels start at 1 and end at gbe().aqsf(): with aqsf 3,
			// a suffix of 1+2+3 passes, while 2+3 or 1+2 is skipped.
			if (levels[0] != 1
				|| atos.gbe().aqsf() <= 1
				|| levels[levels.Length - 1] != atos.gbe().aqsf())
			{
				continue;
			}
			CellStyle4 lastStyle = CellAccessor.athd(context);
			// The last column is fyr - 1 - fyn, one before the end of the range that starts at
			// firstColumn.
			int lastColumn = atos.fyr - 1 - atos.fyn;
			CellFormat5 lastFormat = new CellFormat5();
			lastFormat.tkv = true;
			CellWriter3.hbh(atos.fzy[row, lastColumn], lastStyle, lastFormat, atpp, cellTables[row, lastColumn]);
		}

		// The crossing pass needs more than two levels on both axes; otherwise the method ends
		// here.
		if (atos.gbe().aqsf() <= 2 || atos.gbd().aqsf() <= 2)
		{
			return;
		}

		firstRow = atos.fyq - atos.fyl;
		firstColumn = atos.fyr - atos.fyn;
		markStyle = CellAccessor.athe(context);
		for (int row = firstRow; row < rowCount; row++)
		{
			string rowFormat = (string)atpm[row - firstRow];
			if (rowFormat == null
				|| !rowFormat.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
			{
				continue;
			}
			// Here the whole suffix is read by int.Parse, so it must be a single integer; a
			// '+'-joined suffix makes int.Parse throw FormatException.
			int rowLevel = int.Parse(rowFormat.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19).Length));
			if (rowLevel == 1)
			{
				continue;
			}
			for (int column = firstColumn; column < columnCount; column++)
			{
				string columnFormat = (string)atpo[column - firstColumn];
				if (columnFormat == null
					|| !columnFormat.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
				{
					continue;
				}
				int columnLevel = int.Parse(columnFormat.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19).Length));
				if (columnLevel == 1)
				{
					continue;
				}
				// Only cells whose row level and column level are both above 1 get this direct
				// write with tkv set.
				CellFormat5 crossFormat = new CellFormat5();
				crossFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[row, column], markStyle, crossFormat, atpp, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Writes the summary block in the same style-then-helper order, with its own marker and with
	/// direct writes fixed at rows 2 and 3.
	/// </summary>
	private void WriteSummaryBlock()
	{
		SheetContext3 context = atos.fyc.tjp.lmv().afnh();
		CellStyle4 cellStyle = CellAccessor.athg(context);
		atrt(cellStyle);
		atru(cellStyle);
		int firstRow = atos.fyq - atos.fyl;
		int firstColumn = atos.fyr - atos.fyn;
		CellStyle4 markStyle = CellAccessor.athu(context);
		// The mark goes on two cells of row fyq - fyl: the first data column and column 0.
		ApplyCellStyles(markStyle, firstRow, firstColumn, true);
		ApplyCellStyles(markStyle, firstRow, 0, true);
		CellStyle4 footerStyle = CellAccessor.athh(context);
		atrp(footerStyle);
		CellStyle4 spanStyle = CellAccessor.athi(context);
		// When gbd().aqsf() is exactly 1, the athj style replaces athi as the first argument of
		// AppendRange.
		if (atos.gbd().aqsf() == 1)
		{
			spanStyle = CellAccessor.athj(context);
		}

		CellStyle4 rangeStyle = CellAccessor.athk(context);
		AppendRange(spanStyle, rangeStyle, rangeStyle);
		CellStyle4 optionStyle = CellAccessor.athl(context);
		atqm(optionStyle, true);
		CellStyle4 prefixStyle = CellAccessor.athm(context);
		ApplyPrefixedRange(prefixStyle, prefixStyle, prefixStyle);
		CellStyle4 nestedStyle = CellAccessor.athn(context);
		CellStyle4 innerStyle = CellAccessor.atho(context);
		FillPrefixedCells(nestedStyle, innerStyle, innerStyle);
		bool hasEmptyRow = HasEmptyRow(atos.gbe());
		CellStyle4 leadStyle = CellAccessor.athp(context, hasEmptyRow);
		AppendSpan(leadStyle, leadStyle, leadStyle);
		CellStyle4 trailingStyle = CellAccessor.athy(context);
		FillTrailingCells(trailingStyle);
		CellStyle4 namesStyle = CellAccessor.atbs(context);
		RenderRowNames(namesStyle);
		CellStyle4 indexStyle = CellAccessor.athq(context);
		SplitIndexList(indexStyle);
		CellStyle4 rowSpanStyle = CellAccessor.aths(context);
		WriteRowSpan(rowSpanStyle);
		CellStyle4 columnSpanStyle = CellAccessor.athr(context);
		WriteColumnSpan(columnSpanStyle);
		if (hasEmptyRow)
		{
			CellStyle4 rowsStyle = CellAccessor.atjx(context);
			WriteSheetRows(rowsStyle);
		}

		// The level pass below runs only when gbd().aqsf() is above 1.
		if (atos.gbd().aqsf() <= 1)
		{
			return;
		}

		markStyle = CellAccessor.athv(context);
		CellStyle4 secondStyle = CellAccessor.athw(context);
		CellStyle4 thirdStyle = CellAccessor.athx(context);
		firstRow = atos.fyq - atos.fyl;
		firstColumn = atos.fyr - atos.fyn;
		for (int column = firstColumn; column < columnCount; column++)
		{
			string format = (string)atpo[column - firstColumn];
			if (format == null)
			{
				continue;
			}
			if (!format.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
			{
				if (format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
				{
					ApplyCellStyles(markStyle, 1, column, true);
				}
				continue;
			}

			string levelText = format.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16).Length);
			int[] levels = ParseIntegers(levelText.Split(new char[] { '+' }));
			if (levels[0] == 1)
			{
				ApplyCellStyles(markStyle, 1, column, true);
			}
			// levels[1] is read whenever aqsf is at least 3, so such formats need at least two
			// numbers; at aqsf 4 or more, levels[2] is read first and needs three.
			if (atos.gbd().aqsf() >= 3 && levels[1] == 2)
			{
				CellFormat5 secondFormat = new CellFormat5();
				secondFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[2, column], secondStyle, secondFormat, atpp, cellTables[2, column]);
			}
			// Row 3 is written when the column's second or third level is 3; levels[2] is read
			// before levels[1], so it must exist.
			if (atos.gbd().aqsf() >= 4 && (levels[2] == 3 || levels[1] == 3))
			{
				CellFormat5 thirdFormat = new CellFormat5();
				thirdFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[3, column], thirdStyle, thirdFormat, atpp, cellTables[3, column]);
			}
			// With aqsf 3 and a suffix of 2+3, levels are {2, 3}: the levels[1] == 2 test fails
			// and levels[0] == 2 matches, so row 2 is written and the column is styled from
			// firstRow.
			if (atos.gbd().aqsf() >= 3 && levels[0] == 2)
			{
				CellFormat5 secondLevelFormat = new CellFormat5();
				secondLevelFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[2, column], secondStyle, secondLevelFormat, atpp, cellTables[2, column]);
				ApplyCellStyles(secondStyle, firstRow, column, true);
			}
			if (atos.gbd().aqsf() >= 4 && levels[0] == 3)
			{
				CellFormat5 thirdLevelFormat = new CellFormat5();
				thirdLevelFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[3, column], thirdStyle, thirdLevelFormat, atpp, cellTables[3, column]);
				ApplyCellStyles(thirdStyle, firstRow, column, true);
			}
		}
	}

	/// <summary>
	/// Writes the header block, which also fills row bands and uses a marker whose levels[0] picks
	/// the row a column's cell goes to.
	/// </summary>
	private void WriteHeaderBlock()
	{
		SheetContext3 context = atos.fyc.tjp.lmv().afnh();
		CellStyle4 cellStyle = CellAccessor.athz(context);
		atrt(cellStyle);
		atru(cellStyle);
		CellStyle4 rowBandStyle = CellAccessor.atby(context);
		FillRowBands(rowBandStyle);
		CellStyle4 columnBandStyle = CellAccessor.atia(context);
		FillColumnBands(columnBandStyle);
		CellStyle4 footerStyle = CellAccessor.atib(context);
		atrp(footerStyle);
		CellStyle4 mainStyle = CellAccessor.atic(context);
		atro(mainStyle);
		int firstColumn = atos.fyr - atos.fyn;

		if (atos.gbd().aqsf() >= 2)
		{
			CellStyle4 headerStyle = CellAccessor.atid(context);
			int row = 1;
			for (int column = firstColumn; column < columnCount; column++)
			{
				string format = (string)atpo[column - firstColumn];
				// Unlike the cell block, a column is written here only if its format has the
				// prefix and its first level is 1; null formats are skipped.
				if (format == null
					|| !format.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
				{
					continue;
				}
				string levelText = format.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9).Length);
				int[] levels = ParseIntegers(levelText.Split(new char[] { '+' }));
				if (levels[0] != 1)
				{
					continue;
				}
				CellFormat5 cellFormat = new CellFormat5();
				CellWriter3.hbh(atos.fzy[row, column], headerStyle, cellFormat, 22, cellTables[row, column]);
			}
		}

		CellStyle4 spanStyle = CellAccessor.atie(context);
		CellStyle4 rangeStyle = CellAccessor.atif(context);
		AppendRange(spanStyle, rangeStyle, rangeStyle);
		CellStyle4 trailingStyle = CellAccessor.atit(context);
		FillTrailingCells(trailingStyle);
		CellStyle4 rangeListStyle = CellAccessor.atig(context);
		atrr(rangeListStyle);
		CellStyle4 prefixStyle = CellAccessor.atih(context);
		ApplyPrefixedRange(prefixStyle, prefixStyle, prefixStyle);
		// The mark is again applied at row fyq - fyl, both at the first data column and at column
		// 0.
		int firstRow = atos.fyq - atos.fyl;
		firstColumn = atos.fyr - atos.fyn;
		CellStyle4 markStyle = CellAccessor.atii(context);
		ApplyCellStyles(markStyle, firstRow, firstColumn, true);
		ApplyCellStyles(markStyle, firstRow, 0, true);
		CellStyle4 prefixedStyle = CellAccessor.atij(context);
		CellStyle4 nestedStyle = CellAccessor.atik(context);
		CellStyle4 innerStyle = CellAccessor.atil(context);
		FillPrefixedCells(prefixedStyle, nestedStyle, innerStyle);
		bool hasEmptyRow = HasEmptyRow(atos.gbe());
		CellStyle4 leadStyle = CellAccessor.atim(context, hasEmptyRow);
		CellStyle4 tailStyle = CellAccessor.atin(context, hasEmptyRow);
		// The lead style goes only to the first argument; the tail style fills the other two.
		AppendSpan(leadStyle, tailStyle, tailStyle);
		if (hasEmptyRow)
		{
			CellStyle4 rowsStyle = CellAccessor.atjx(context);
			WriteSheetRows(rowsStyle);
		}

		CellStyle4 namesStyle = CellAccessor.atbs(context);
		RenderRowNames(namesStyle);
		CellStyle4 indexStyle = CellAccessor.atiq(context);
		SplitIndexList(indexStyle);
		CellStyle4 rowSpanStyle = CellAccessor.atip(context);
		WriteRowSpan(rowSpanStyle);
		CellStyle4 optionStyle = CellAccessor.atio(context);
		atqm(optionStyle, false);

		// Only sheets with more than one level on the gbd() axis get the level pass below.
		if (atos.gbd().aqsf() <= 1)
		{
			return;
		}

		CellStyle4 levelStyle = CellAccessor.atis(context);
		firstColumn = atos.fyr - atos.fyn;
		for (int column = firstColumn; column < columnCount; column++)
		{
			string format = (string)atpo[column - firstColumn];
			if (format == null)
			{
				continue;
			}
			if (!format.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
			{
				if (format == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
				{
					ApplyCellStyles(levelStyle, 1, column, true);
				}
				continue;
			}

			string levelText = format.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9).Length);
			int[] levels = ParseIntegers(levelText.Split(new char[] { '+' }));
			// levels[0] is used as the row index: with aqsf 3, a suffix of 3 writes row 3 directly
			// with tkv set, while 2+3 styles the column from row 2 instead.
			if (levels[0] == atos.gbd().aqsf())
			{
				CellFormat5 levelFormat = new CellFormat5();
				levelFormat.tkv = true;
				CellWriter3.hbh(atos.fzy[levels[0], column], levelStyle, levelFormat, atpp, cellTables[levels[0], column]);
			}
			else
			{
				ApplyCellStyles(levelStyle, levels[0], column, true);
			}
		}
	}
}
