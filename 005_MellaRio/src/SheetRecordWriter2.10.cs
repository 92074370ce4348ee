internal partial class SheetRecordWriter2
{
	/// <summary>
	/// Walks the columns from fyr - fyn to columnCount - 1, reading each label from atpo at the
	/// column's offset (for example fyr 5 and fyn 2 give start 3, so column 3 reads atpo[0]). Only
	/// columns whose label starts with the index-14 prefix are written, and each is written for
	/// rows 1 through fyq - 1 - fyl, so row 0 is left out.
	/// </summary>
	private void WriteMarkedColumns(CellStyle4 style, bool recheck)
	{
		int lastRow = atos.fyq - 1 - atos.fyl;
		int startColumn = atos.fyr - atos.fyn;
		for (int column = startColumn; column < columnCount; column++)
		{
			string label = (string)atpo[column - startColumn];
			string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			if (!recheck)
			{
				prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			if (label == null || !label.StartsWith(prefix))
			{
				continue;
			}
			for (int row = 1; row <= lastRow; row++)
			{
				CellFormat5 format = new CellFormat5();
				// The row's place in the range 1..lastRow is passed in, so the first and last rows
				// of the column get different positional formatting from the rows between them.
				ApplyBorderSides(format, row, 1, lastRow);
				format.tkv = true;
				format.tkw = true;
				CellWriter3.hbh(atos.fzy[row, column], style, format, atpp, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Mirrors WriteMarkedColumns with rows and columns swapped: rows from fyq - fyl whose atpm
	/// label starts with the index-13 prefix are written across columns 0..fyr - 1 - fyn, with code
	/// 19 in place of atpp.
	/// </summary>
	private void WriteMarkedRows(CellStyle4 style, bool recheck)
	{
		int lastColumn = atos.fyr - 1 - atos.fyn;
		int startRow = atos.fyq - atos.fyl;
		for (int row = startRow; row < rowCount; row++)
		{
			string label = (string)atpm[row - startRow];
			string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			if (!recheck)
			{
				prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			if (label == null || !label.StartsWith(prefix))
			{
				continue;
			}
			for (int column = 0; column <= lastColumn; column++)
			{
				CellFormat5 format = new CellFormat5();
				ApplyBorderEdges(format, column, 0, lastColumn);
				format.tkt = true;
				format.tku = true;
				CellWriter3.hbh(atos.fzy[row, column], style, format, 19, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Writes the same rows, columns, flags and code 19 as WriteMarkedRows, with a fixed prefix and
	/// no recheck parameter.
	/// </summary>
	private void WriteHeaderBlock(CellStyle4 style)
	{
		int lastColumn = atos.fyr - 1 - atos.fyn;
		int startRow = atos.fyq - atos.fyl;
		for (int row = startRow; row < rowCount; row++)
		{
			string label = (string)atpm[row - startRow];
			if (label == null || !label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
			{
				continue;
			}
			for (int column = 0; column <= lastColumn; column++)
			{
				CellFormat5 format = new CellFormat5();
				ApplyBorderEdges(format, column, 0, lastColumn);
				format.tkt = true;
				format.tku = true;
				CellWriter3.hbh(atos.fzy[row, column], style, format, 19, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Writes only row 0, from the first column after the fyr - fyn offset to the last column. It
	/// does nothing unless the value from atos.gbd().aqsf() is positive.
	/// </summary>
	private void RenderMainRegion(CellStyle4 style)
	{
		if (atos.gbd().aqsf() <= 0)
		{
			return;
		}
		int startColumn = atos.fyr - atos.fyn;
		int row = 0;
		for (int column = startColumn; column < columnCount; column++)
		{
			CellFormat5 format = new CellFormat5();
			// The column's place is measured within startColumn..columnCount - 1, not from 0, so
			// the first written column counts as the start of the range.
			ApplyBorderEdges(format, column, startColumn, columnCount - 1);
			format.tkt = true;
			format.tku = true;
			CellWriter3.hbh(atos.fzy[row, column], style, format, 22, cellTables[row, column]);
		}
	}

	/// <summary>
	/// Writes the single row fyq - 1 - fyl across columns 0..fyr - 1 - fyn with code 22. It runs
	/// only when atos.gbe().aqsf() is positive.
	/// </summary>
	private void RenderFooterRegion(CellStyle4 style)
	{
		if (atos.gbe().aqsf() <= 0)
		{
			return;
		}
		int lastColumn = atos.fyr - 1 - atos.fyn;
		int row = atos.fyq - 1 - atos.fyl;
		for (int column = 0; column <= lastColumn; column++)
		{
			CellFormat5 format = new CellFormat5();
			ApplyBorderEdges(format, column, 0, lastColumn);
			format.tkt = true;
			format.tku = true;
			CellWriter3.hbh(atos.fzy[row, column], style, format, 22, cellTables[row, column]);
		}
	}

	/// <summary>
	/// Needs atos.gbe().aqsf() to be at least 2. Rows from fyq - fyl are kept only when their atpm
	/// label has the index-7 prefix and the '+'-separated numbers after it begin with 1.
	/// </summary>
	private void RenderHeaderRegion(CellStyle4 style)
	{
		if (atos.gbe().aqsf() <= 1)
		{
			return;
		}
		int startRow = atos.fyq - atos.fyl;
		int lastRow = rowCount - 1;
		// When gbs() is true, trailing rows are left out: one row unless atoz is Outline,
		// otherwise as many rows as atos.gbg().aqsf() returns.
		if (atos.gbs())
		{
			if (atoz != LayoutMode.Outline)
			{
				lastRow--;
			}
			else if (atos.gbe().aqsf() > 1)
			{
				lastRow -= atos.gbg().aqsf();
			}
		}
		for (int row = startRow; row <= lastRow; row++)
		{
			string label = (string)atpm[row - startRow];
			if (label == null || !label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
			{
				continue;
			}
			string rest = label.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7).Length);
			int[] levels = ParseIntegers(rest.Split(new char[]
			{
				'+'
			}));
			// A label whose numbers fail to parse, are empty or start with a value other than 1 is
			// skipped, so only first-level entries get this formatting.
			if (levels == null || levels.Length == 0 || levels[0] != 1)
			{
				continue;
			}
			CellFormat5 format = new CellFormat5();
			format.tku = true;
			format.tkv = true;
			format.tkw = true;
			format.tkt = true;
			// By default only column 0 is written. A label with a single number, such as prefix
			// then "1", spans every leading column, unless its row offset is in atpn. A label such
			// as prefix then "1+2" stays in column 0.
			int lastColumn = 0;
			if (levels.Length == 1 && !atpn.Contains(row - startRow))
			{
				lastColumn = atos.fyr - 1 - atos.fyn;
			}
			for (int column = 0; column <= lastColumn; column++)
			{
				CellWriter3.hbh(atos.fzy[row, column], style, format, atpp, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Writes code 24 to one row for each column past the fyr - fyn offset, skipping the columns
	/// that WriteMarkedColumns handles. The row is 0, or the gbd().aqsf() value when that value is
	/// positive.
	/// </summary>
	private void WriteCellRanges(CellStyle4 style)
	{
		int startColumn = atos.fyr - atos.fyn;
		int row = 0;
		if (atos.gbd().aqsf() > 0)
		{
			row = atos.gbd().aqsf();
		}
		for (int column = startColumn; column < columnCount; column++)
		{
			string label = (string)atpo[column - startColumn];
			if (label != null && label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
			{
				continue;
			}
			CellFormat5 format = new CellFormat5();
			CellWriter3.hbh(atos.fzy[row, column], style, format, 24, cellTables[row, column]);
		}
	}

	/// <summary>
	/// Covers whole grids with code 0. When atpu is set, the fzz grid of gbf().aqsf() rows by two
	/// columns is written first with its atpy tables. Then every cell of fzy is written, each given
	/// its place among all rows and columns.
	/// </summary>
	private void WriteReferencedCells(CellStyle4 style)
	{
		if (atpu)
		{
			for (int headerRow = 0; headerRow < atos.gbf().aqsf(); headerRow++)
			{
				for (int headerColumn = 0; headerColumn < 2; headerColumn++)
				{
					CellFormat5 headerFormat = new CellFormat5();
					ApplyBorderSides(headerFormat, headerRow, 0, atos.gbf().aqsf() - 1);
					ApplyBorderEdges(headerFormat, headerColumn, 0, 1);
					CellWriter3.hbh(atos.fzz[headerRow, headerColumn], style, headerFormat, 0, atpy[headerRow, headerColumn]);
				}
			}
		}
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				CellFormat5 format = new CellFormat5();
				ApplyBorderSides(format, row, 0, rowCount - 1);
				ApplyBorderEdges(format, column, 0, columnCount - 1);
				CellWriter3.hbh(atos.fzy[row, column], style, format, 0, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Writes only column 0 of the fzz grid, with code 1, so it does nothing when atpu is false.
	/// </summary>
	private void WriteSheetCells(CellStyle4 style)
	{
		if (!atpu)
		{
			return;
		}
		for (int row = 0; row < atos.gbf().aqsf(); row++)
		{
			CellFormat5 format = new CellFormat5();
			format.tkv = true;
			format.tkw = true;
			ApplyBorderSides(format, row, 0, atos.gbf().aqsf() - 1);
			CellWriter3.hbh(atos.fzz[row, 0], style, format, 1, atpy[row, 0]);
		}
	}

	/// <summary>
	/// Does the same as WriteSheetCells for column 1 of fzz, with code 2.
	/// </summary>
	private void WriteAllRows(CellStyle4 style)
	{
		if (!atpu)
		{
			return;
		}
		for (int row = 0; row < atos.gbf().aqsf(); row++)
		{
			CellFormat5 format = new CellFormat5();
			format.tkv = true;
			format.tkw = true;
			ApplyBorderSides(format, row, 0, atos.gbf().aqsf() - 1);
			CellWriter3.hbh(atos.fzz[row, 1], style, format, 2, atpy[row, 1]);
		}
	}

	/// <summary>
	/// Alternates two styles in bands of columns when gdw() is true. With firstSize 2 and
	/// secondSize 1 the period is 3: offsets 0 and 1 use firstStyle and code 3, and offset 2 gives
	/// secondOffset 0 and uses secondStyle and code 4. Sizes that add up to zero make the modulo
	/// throw DivideByZeroException. A null style leaves its band unwritten.
	/// </summary>
	private void WriteColumnStripes(CellStyle4 firstStyle, CellStyle4 secondStyle, int firstSize, int secondSize)
	{
		if (!atos.gdw())
		{
			return;
		}
		int period = firstSize + secondSize;
		int startColumn = atos.fyr - atos.fyn;
		int startRow = atos.fyq - atos.fyl;
		for (int column = startColumn; column < columnCount; column++)
		{
			int offset = (column - startColumn) % period;
			if (offset >= 0 && offset < firstSize && firstStyle != null)
			{
				CellFormat5 firstFormat = new CellFormat5();
				ApplyBorderEdges(firstFormat, offset, 0, firstSize - 1);
				// One format object is shared by the whole column. It is given the row's place
				// within startRow..rowCount - 1 again before each write.
				for (int row = startRow; row < rowCount; row++)
				{
					ApplyBorderSides(firstFormat, row, startRow, rowCount - 1);
					CellWriter3.hbh(atos.fzy[row, column], firstStyle, firstFormat, 3, cellTables[row, column]);
				}
			}
			int secondOffset = offset - firstSize;
			if (secondOffset >= 0 && secondOffset < secondSize && secondStyle != null)
			{
				CellFormat5 secondFormat = new CellFormat5();
				ApplyBorderEdges(secondFormat, secondOffset, 0, secondSize - 1);
				for (int row = startRow; row < rowCount; row++)
				{
					ApplyBorderSides(secondFormat, row, startRow, rowCount - 1);
					CellWriter3.hbh(atos.fzy[row, column], secondStyle, secondFormat, 4, cellTables[row, column]);
				}
			}
		}
	}

	/// <summary>
	/// Works like WriteColumnStripes along rows, gated by gdv(), with codes 5 and 6. It spans every
	/// column from 0, and the stripe offset counts from the row at fyq - fyl.
	/// </summary>
	private void WriteRowStripes(CellStyle4 firstStyle, CellStyle4 secondStyle, int firstSize, int secondSize)
	{
		if (!atos.gdv())
		{
			return;
		}
		int period = firstSize + secondSize;
		int startColumn = 0;
		int startRow = atos.fyq - atos.fyl;
		for (int row = startRow; row < rowCount; row++)
		{
			int offset = (row - startRow) % period;
			if (offset >= 0 && offset < firstSize && firstStyle != null)
			{
				CellFormat5 firstFormat = new CellFormat5();
				ApplyBorderSides(firstFormat, offset, 0, firstSize - 1);
				for (int column = startColumn; column < columnCount; column++)
				{
					ApplyBorderEdges(firstFormat, column, startColumn, columnCount - 1);
					CellWriter3.hbh(atos.fzy[row, column], firstStyle, firstFormat, 5, cellTables[row, column]);
				}
			}
			int secondOffset = offset - firstSize;
			if (secondOffset >= 0 && secondOffset < secondSize && secondStyle != null)
			{
				CellFormat5 secondFormat = new CellFormat5();
				ApplyBorderSides(secondFormat, secondOffset, 0, secondSize - 1);
				for (int column = startColumn; column < columnCount; column++)
				{
					ApplyBorderEdges(secondFormat, column, startColumn, columnCount - 1);
					CellWriter3.hbh(atos.fzy[row, column], secondStyle, secondFormat, 6, cellTables[row, column]);
				}
			}
		}
	}

	/// <summary>
	/// Writes code 8 to every row of the leading columns 0..fyr - 1 - fyn. It runs only when gdt()
	/// is true and gbe().aqsf() or gbd().aqsf() is positive.
	/// </summary>
	private void InitializeBuffers(CellStyle4 style)
	{
		if (!atos.gdt())
		{
			return;
		}
		if (atos.gbe().aqsf() <= 0 && atos.gbd().aqsf() <= 0)
		{
			return;
		}
		int lastColumn = atos.fyr - 1 - atos.fyn;
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column <= lastColumn; column++)
			{
				CellFormat5 format = new CellFormat5();
				ApplyBorderSides(format, row, 0, rowCount - 1);
				ApplyBorderEdges(format, column, 0, lastColumn);
				CellWriter3.hbh(atos.fzy[row, column], style, format, 8, cellTables[row, column]);
			}
		}
	}
}
