/*
 * Writes a sheet's cells in passes. A fixed sequence of region writers runs first; then several
 * passes read per-column tags from atpo and per-row tags from atpm and rewrite cells through
 * CellWriter3.hbh, using styles fetched from CellAccessor. A tag counts only when it starts with a
 * marker string. The text after the marker is split on '+' into numbers that choose which column
 * groups, rows or positions are restyled. Levels read from atos.gbd() and atos.gbe() decide which
 * of these passes run.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
	/// <summary>
	/// Every style lookup below uses the same sheet context fetched once here, and each region
	/// writer receives the style fetched just before it.
	/// </summary>
	private void ExpandFormulaRows()
	{
		SheetContext3 sheet = atos.fyc.tjp.lmv().afnh();
		CellStyle4 referencedStyle = CellAccessor.atdq(sheet);
		WriteReferencedCells(referencedStyle);
		CellStyle4 sheetCellsStyle = CellAccessor.atdr(sheet);
		WriteSheetCells(sheetCellsStyle);
		CellStyle4 bufferStyle = CellAccessor.atds(sheet);
		InitializeBuffers(bufferStyle);
		CellStyle4 columnBandStyle = CellAccessor.atdt(sheet);
		FillColumnBands(columnBandStyle);
		CellStyle4 footerStyle = CellAccessor.atdu(sheet);
		RenderFooterRegion(footerStyle);
		CellStyle4 mainStyle = CellAccessor.atdv(sheet);
		RenderMainRegion(mainStyle);
		CellStyle4 rangeStyle = CellAccessor.atdw(sheet);
		AppendRange(rangeStyle, rangeStyle, rangeStyle);
		CellStyle4 headerRegionStyle = CellAccessor.atdx(sheet);
		RenderHeaderRegion(headerRegionStyle);
		CellStyle4 prefixStyle = CellAccessor.atdy(sheet);
		CellStyle4 prefixedFillStyle = CellAccessor.atdz(sheet);
		FillPrefixedCells(prefixStyle, prefixedFillStyle, prefixedFillStyle);
		CellStyle4 rowNameStyle = CellAccessor.atbs(sheet);
		RenderRowNames(rowNameStyle);
		CellStyle4 columnNameStyle = CellAccessor.atbr(sheet);
		RenderColumnNames(columnNameStyle);
		CellStyle4 namedRowStyle = CellAccessor.atbr(sheet);
		RenderNamedCellRows(namedRowStyle);
		CellStyle4 indexListStyle = CellAccessor.atee(sheet);
		SplitIndexList(indexListStyle);
		CellStyle4 rowSpanStyle = CellAccessor.atej(sheet);
		WriteRowSpan(rowSpanStyle);
		CellStyle4 gridBoundsStyle = CellAccessor.atei(sheet);
		FillGridBounds(gridBoundsStyle, false);

		// Tags are matched against this marker by prefix. A tag equal to the bare marker ends a
		// column group, and in the first pass it also marks a body row to skip.
		string marker = RecordTableEnumerator.b("", 17);
		// Row tags are indexed from the first body row, so atpm[0] describes the row at rowOffset;
		// column tags are indexed from firstColumn in the same way.
		int rowOffset = atos.fyq - atos.fyl;

		// First pass: a run of columns opened by a tag whose first number is 1 gets a header cell
		// in row 1 and restyled body cells.
		if (atos.gbd().aqsf() >= 2)
		{
			int firstColumn = atos.fyr - atos.fyn;
			int column = firstColumn;
			int end = firstColumn;
			bool opening = true;
			// The loop always continues from end + 1. An ordinary column therefore advances by
			// one, and a written group resumes after its closing column.
			while (column < columnCount)
			{
				string columnInfo = (string)atpo[column - firstColumn];
				if (columnInfo != null && columnInfo.StartsWith(marker))
				{
					int[] values = ParseIntegers(columnInfo.Substring(marker.Length).Split(new char[] { '+' }));
					if (values[0] == 1)
					{
						// After a group is written, the next column whose first number is 1 only
						// resets the flag. As a result, written groups alternate with skipped
						// ones.
						if (opening)
						{
							opening = false;
							end = column + 1;
							// The group ends at the next column whose tag is the bare marker or
							// whose first number is 1; null and other tags are passed over.
							while (end < columnCount)
							{
								columnInfo = (string)atpo[end - firstColumn];
								if (columnInfo != null)
								{
									if (columnInfo == marker)
									{
										break;
									}
									if (columnInfo.StartsWith(marker))
									{
										values = ParseIntegers(columnInfo.Substring(marker.Length).Split(new char[] { '+' }));
										if (values[0] == 1)
										{
											break;
										}
									}
								}
								end++;
							}
							// With no closing column, end is clamped to the last index, and the
							// write loop stops before end. For example, columnCount 10 with an
							// opening at 6 writes columns 6 to 8 only.
							if (end == columnCount)
							{
								end = columnCount - 1;
							}
							CellStyle4 headerStyle = CellAccessor.atea(sheet);
							CellStyle4 markedStyle = CellAccessor.ateb(sheet);
							CellStyle4 plainStyle = CellAccessor.atec(sheet);
							for (int current = column; current < end; current++)
							{
								CellFormat5 format = new CellFormat5();
								CellWriter3.hbh(atos.fzy[1, current], headerStyle, format, 3, cellTables[1, current]);
								rowOffset = atos.fyq - atos.fyl;
								columnInfo = (string)atpo[current - firstColumn];
								// Tagged columns inside the group get markedStyle; untagged ones
								// get plainStyle.
								CellStyle4 bodyStyle = (columnInfo != null && columnInfo.StartsWith(marker)) ? markedStyle : plainStyle;
								for (int row = rowOffset; row < rowCount; row++)
								{
									string rowInfo = (string)atpm[row - rowOffset];
									if (rowInfo == null || rowInfo != marker)
									{
										CellWriter3.hbh(atos.fzy[row, current], bodyStyle, format, 3, cellTables[row, current]);
									}
								}
							}
						}
						else
						{
							opening = true;
						}
					}
				}
				end++;
				column = end;
			}
		}

		// Second pass over tagged body rows: a first number of 1 restyles the whole row from
		// column 0. A last number equal to atos.gbe().aqsf() restyles the row from the first data
		// column with border edges.
		rowOffset = atos.fyq - atos.fyl;
		for (int row = rowOffset; row < rowCount; row++)
		{
			string rowInfo = (string)atpm[row - rowOffset];
			if (rowInfo == null || !rowInfo.StartsWith(marker))
			{
				continue;
			}
			int[] values = ParseIntegers(rowInfo.Substring(marker.Length).Split(new char[] { '+' }));
			if (values[0] == 1)
			{
				CellStyle4 rowStyle = CellAccessor.atef(sheet);
				for (int column = 0; column < columnCount; column++)
				{
					CellFormat5 rowFormat = new CellFormat5();
					rowFormat.tkt = true;
					CellWriter3.hbh(atos.fzy[row, column], rowStyle, rowFormat, atpp, cellTables[row, column]);
				}
			}
			// Both checks can match one row. For example, parsed values [1, 3] with a level of 3
			// write the row twice, each time with a different style.
			if (values[values.Length - 1] == atos.gbe().aqsf())
			{
				CellStyle4 trailingStyle = CellAccessor.ateg(sheet);
				for (int column = atos.fyr - atos.fyn; column < columnCount; column++)
				{
					CellFormat5 borderFormat = new CellFormat5();
					// The edge helper receives the current column and both ends of the data column
					// range.
					ApplyBorderEdges(borderFormat, column, atos.fyr - atos.fyn, columnCount - 1);
					borderFormat.tku = true;
					CellWriter3.hbh(atos.fzy[row, column], trailingStyle, borderFormat, 0, cellTables[row, column]);
				}
			}
		}

		// Third pass: a column whose first or second number is 2 starts a span that runs to the
		// next such column or to a bare-marker column. There is no toggle here, so every 2-tagged
		// column outside a span starts one.
		if (atos.gbd().aqsf() >= 3)
		{
			int firstColumn = atos.fyr - atos.fyn;
			int start = firstColumn;
			int end = firstColumn;
			while (start < columnCount)
			{
				string columnInfo = (string)atpo[start - firstColumn];
				if (columnInfo != null && columnInfo.StartsWith(marker))
				{
					int[] values = ParseIntegers(columnInfo.Substring(marker.Length).Split(new char[] { '+' }));
					if (values[0] == 2 || (values.Length >= 2 && values[1] == 2))
					{
						for (end = start + 1; end < columnCount; end++)
						{
							columnInfo = (string)atpo[end - firstColumn];
							if (columnInfo == null)
							{
								continue;
							}
							if (columnInfo == marker)
							{
								break;
							}
							if (!columnInfo.StartsWith(marker))
							{
								continue;
							}
							values = ParseIntegers(columnInfo.Substring(marker.Length).Split(new char[] { '+' }));
							if (values[0] == 2 || (values.Length >= 2 && values[1] == 2))
							{
								break;
							}
						}
						// Same clamping as in the first pass: without a closing column, the last
						// column is not written.
						if (end == columnCount)
						{
							end = columnCount - 1;
						}
						CellStyle4 spanStyle = CellAccessor.ated(sheet);
						for (int current = start; current < end; current++)
						{
							CellFormat5 spanFormat = new CellFormat5();
							spanFormat.tkv = true;
							CellWriter3.hbh(atos.fzy[2, current], spanStyle, spanFormat, atpp, cellTables[1, current]);
							rowOffset = atos.fyq - atos.fyl;
							// Unlike the first pass, body rows tagged with the bare marker are
							// written here too.
							for (int row = rowOffset; row < rowCount; row++)
							{
								CellWriter3.hbh(atos.fzy[row, current], spanStyle, spanFormat, atpp, cellTables[row, current]);
							}
						}
					}
				}
				end++;
				start = end;
			}
		}

		// Fourth pass: the numbers in a row tag are 1-based column positions. Position 1 and the
		// even positions up to 2 × pairCount get highlighted.
		if (atos.gbe().aqsf() >= 3)
		{
			// oddColumns holds the indexes 1, 3, 5, and so on. For example, an aqsf() of 7 gives
			// pairCount 3 and the set {1, 3, 5}.
			int pairCount = (atos.gbe().aqsf() - 1) / 2;
			ArrayList oddColumns = new ArrayList();
			int oddColumn = -1;
			for (int i = 0; i < pairCount; i++)
			{
				oddColumn += 2;
				oddColumns.Add(oddColumn);
			}
			// rowOffset still holds the first body row index computed before the second pass.
			for (int row = rowOffset; row < rowCount; row++)
			{
				string rowInfo = (string)atpm[row - rowOffset];
				if (rowInfo == null || !rowInfo.StartsWith(marker))
				{
					continue;
				}
				int[] positions = ParseIntegers(rowInfo.Substring(marker.Length).Split(new char[] { '+' }));
				for (int i = 0; i < positions.Length; i++)
				{
					bool highlight = false;
					// Position 1 maps to column 0, which is highlighted in every tagged row. For
					// example, positions 1, 3, 4 with the set {1, 3, 5} highlight columns 0 and 3.
					if (positions[i] - 1 == 0)
					{
						highlight = true;
					}
					// The ArrayList holds boxed ints, and Contains compares them with Equals, so
					// matching is by value.
					if (oddColumns.Contains(positions[i] - 1))
					{
						highlight = true;
					}
					if (highlight)
					{
						CellStyle4 highlightStyle = CellAccessor.ateh(sheet);
						CellFormat5 highlightFormat = new CellFormat5();
						highlightFormat.tkv = true;
						CellWriter3.hbh(atos.fzy[row, positions[i] - 1], highlightStyle, highlightFormat, atpp, cellTables[row, positions[i] - 1]);
					}
				}
			}
		}
	}
}
