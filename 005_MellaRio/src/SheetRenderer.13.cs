/*
 * Writes per-cell style records into context.CellGrid through
 * FormulaMerger.CopyCellFormulaIndexed, in runs whose breaks come from level labels carrying a
 * shared prefix. WriteRecords reads labels from atra and picks styles with ResolveRefPair, while
 * WriteBlockRecords reads columnLabels, walks the Footers entries and picks styles with BuildArgs.
 * Both use the same span bookkeeping: a label whose level is at or below the current one ends the
 * running span before it and starts the next span after it. Each written record is passed with the
 * matching entry of cellTags.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Writes vertical runs first, then horizontal runs, using first, second and third as the
	/// styles for levels 1, 2 and 3, with deeper levels alternating between second and third.
	/// Nothing is written unless context is dirty and there is at least one header.
	/// </summary>
	private void WriteRecords(CellStyle2 first, CellStyle2 second, CellStyle2 third)
	{
		if (!context.get_Dirty())
		{
			return;
		}
		if (context.Headers().aqtq() <= 0)
		{
			return;
		}
		// Columns are numbered from start, and atra is indexed by column - start, so atra[0]
		// describes the first column walked.
		int start = context.ColumnOffset - context.EndRow;
		CellStyle2 style = null;
		int kind = 0;
		for (int column = start; column < atri; column++)
		{
			kind = 0;
			string label = (string)atra[column - start];
			if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 18)))
			{
				continue;
			}
			// The text after the prefix must be an integer, otherwise int.Parse throws.
			int level = int.Parse(label.Substring(RecordTableEnumerator.b("", 18).Length));
			object[] pair = ResolveRefPair(level, new CellStyle2[]
			{
				first,
				second,
				third
			});
			if (pair != null)
			{
				style = (CellStyle2)pair[0];
				kind = (int)pair[1];
			}
			if (style == null)
			{
				continue;
			}
			// A marked column is filled from its own level down to lastRow, passing the run bounds
			// to ApplyBorderFlags; level 2 with lastRow 6 writes rows 2 to 6.
			int firstRow = level;
			int lastRow = context.BaseIndex - 1 - context.BaseRow;
			for (int row = firstRow; row <= lastRow; row++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyBorderFlags(record, row, firstRow, lastRow);
				record.tmf = true;
				record.tmg = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, kind, cellTags[row, column]);
			}
		}
		int top = 1;
		int bottom = context.BaseIndex - 1 - context.BaseRow;
		style = null;
		kind = 0;
		// Under IsLocked3, trailing columns are left out: one column unless mode is 2, or
		// Groups().aqtq() columns when mode is 2 and there is more than one header.
		int lastColumn = atri - 1;
		if (context.IsLocked3())
		{
			if (mode != (ContentKind2)2)
			{
				lastColumn--;
			}
			else if (context.Headers().aqtq() > 1)
			{
				lastColumn -= context.Groups().aqtq();
			}
		}
		// Row numbers double as levels here, so row 1 uses first, row 2 second and row 3 third.
		for (int row = top; row <= bottom; row++)
		{
			object[] pair = ResolveRefPair(row, new CellStyle2[]
			{
				first,
				second,
				third
			});
			if (pair != null)
			{
				style = (CellStyle2)pair[0];
				kind = (int)pair[1];
			}
			if (style == null)
			{
				continue;
			}
			// pending holds the column where the next span begins; it takes effect on the next
			// column walked and resets spanEnd to lastColumn.
			int pending = -1;
			int spanStart = start;
			int spanEnd = lastColumn;
			bool skipNext = false;
			for (int column = start; column <= lastColumn; column++)
			{
				if (skipNext)
				{
					skipNext = false;
					continue;
				}
				if (pending != -1)
				{
					spanStart = pending;
					spanEnd = lastColumn;
					pending = -1;
				}
				string label = (string)atra[column - start];
				// A marked column whose level is at or above this row was already filled by the
				// vertical pass, so it is skipped and the span restarts after it.
				if (label != null && label.StartsWith(RecordTableEnumerator.b("", 18)))
				{
					int level = int.Parse(label.Substring(RecordTableEnumerator.b("", 18).Length));
					if (level <= row)
					{
						pending = column + 1;
						continue;
					}
				}
				// Looking one column ahead ends the current span early. With start 0, lastColumn 5
				// and column 3 marked level 1, row 2 gives columns 0 to 2 the span 0..2, skips
				// column 3, and gives columns 4 and 5 the span 4..5.
				if (column < lastColumn)
				{
					string next = (string)atra[column + 1 - start];
					if (next != null && next.StartsWith(RecordTableEnumerator.b("", 18)))
					{
						int nextLevel = int.Parse(next.Substring(RecordTableEnumerator.b("", 18).Length));
						if (nextLevel <= row)
						{
							skipNext = true;
							pending = column + 2;
							spanEnd = column;
						}
					}
				}
				CellRecord4 record = new CellRecord4();
				ApplyStyleFlags(record, column, spanStart, spanEnd);
				record.tmd = true;
				record.tme = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, kind, cellTags[row, column]);
			}
		}
	}

	/// <summary>
	/// Maps a level to a style and a kind code. Levels 1, 2 and 3 give first/22, second/23 and
	/// third/24, larger odd levels give third/24, and larger even levels give second/23, so 4 gives
	/// second and 5 gives third. Zero or a negative level gives a null style and kind 0, which
	/// callers skip. The returned array is never null.
	/// </summary>
	private object[] ResolveRefPair(int index, CellStyle2[] styles)
	{
		CellStyle2 style = null;
		int kind = 0;
		if (index == 1)
		{
			style = styles[0];
			kind = 22;
		}
		else if (index == 2)
		{
			style = styles[1];
			kind = 23;
		}
		else if (index == 3)
		{
			style = styles[2];
			kind = 24;
		}
		else if (index > 0)
		{
			if (index % 2 != 0)
			{
				style = styles[2];
				kind = 24;
			}
			else
			{
				style = styles[1];
				kind = 23;
			}
		}
		return new object[]
		{
			style,
			kind
		};
	}

	/// <summary>
	/// Writes row runs for each footer entry except the last, then per-row cell runs for labels
	/// that list footer levels. Nothing is written unless context is visible and there is more than
	/// one footer.
	/// </summary>
	private void WriteBlockRecords(CellStyle2 first, CellStyle2 second, CellStyle2 third)
	{
		if (!context.get_Visible())
		{
			return;
		}
		if (context.Footers().aqtq() <= 1)
		{
			return;
		}
		int start = context.BaseIndex - context.BaseRow;
		// Under IsSelected, trailing rows are left out: one row unless mode is 1, or
		// Groups().aqtq() rows when mode is 1 and there is more than one footer.
		int lastRow = atrh - 1;
		if (context.IsSelected())
		{
			if (mode != (ContentKind2)1)
			{
				lastRow--;
			}
			else if (context.Footers().aqtq() > 1)
			{
				lastRow -= context.Groups().aqtq();
			}
		}
		int column = 0;
		int firstRow = start;
		for (int index = 0; index < context.Footers().aqtq() - 1; index++)
		{
			CellEntry3 entry = context.Footers().aqtp(index);
			// An entry reporting qof writes nothing here. It pushes firstRow down by one for the
			// entries after it, and it moves to the next column unless qpq also holds.
			if (entry.qof())
			{
				firstRow++;
				if (!entry.qpq())
				{
					column++;
				}
				continue;
			}
			CellStyle2 style = null;
			int kind = 0;
			object[] pair = BuildArgs(index, new CellStyle2[]
			{
				first,
				second,
				third
			});
			if (pair != null)
			{
				style = (CellStyle2)pair[0];
				kind = (int)pair[1];
			}
			if (style == null)
			{
				continue;
			}
			// Same span bookkeeping as the horizontal pass of WriteRecords, but walking rows
			// instead of columns and comparing label levels with index + 1, the entry's one-based
			// level.
			int pending = -1;
			bool skipNext = false;
			int spanStart = firstRow;
			int spanEnd = lastRow;
			for (int row = firstRow; row <= lastRow; row++)
			{
				if (skipNext)
				{
					skipNext = false;
					continue;
				}
				if (pending != -1)
				{
					spanStart = pending;
					spanEnd = lastRow;
					pending = -1;
				}
				string label = (string)columnLabels[row - start];
				if (label != null)
				{
					if (label.StartsWith(RecordTableEnumerator.b("", 3)))
					{
						int level = int.Parse(label.Substring(RecordTableEnumerator.b("", 3).Length));
						if (level <= index + 1)
						{
							pending = row + 1;
							continue;
						}
					}
					else if (label.StartsWith(RecordTableEnumerator.b("", 3)))
					{
						pending = row + 1;
						continue;
					}
				}
				if (row < lastRow)
				{
					string next = (string)columnLabels[row + 1 - start];
					if (next != null)
					{
						if (next.StartsWith(RecordTableEnumerator.b("", 3)))
						{
							int nextLevel = int.Parse(next.Substring(RecordTableEnumerator.b("", 3).Length));
							if (nextLevel <= index + 1)
							{
								skipNext = true;
								pending = row + 2;
								spanEnd = row;
							}
						}
						else if (next.StartsWith(RecordTableEnumerator.b("", 3)))
						{
							skipNext = true;
							pending = row + 2;
							spanEnd = row;
						}
						else if (next.StartsWith(RecordTableEnumerator.b("", 3)))
						{
							int[] levels = ParseInts(next.Substring(RecordTableEnumerator.b("", 3).Length).Split(new char[]
							{
								'+'
							}));
							if (levels != null)
							{
								for (int position = 0; position < levels.Length; position++)
								{
									if (levels[position] <= index + 1)
									{
										pending = row + 1;
										spanEnd = row;
										break;
									}
								}
							}
						}
					}
				}
				CellRecord4 record = new CellRecord4();
				ApplyBorderFlags(record, row, spanStart, spanEnd);
				record.tmf = true;
				record.tmg = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, kind, cellTags[row, column]);
			}
			// The column advances once for each entry that writes its run.
			column++;
		}
		// Labels whose suffix is a '+'-separated list of footer levels produce cells in that row
		// for each listed entry that reports qof.
		for (int row = start; row <= lastRow; row++)
		{
			string label = (string)columnLabels[row - start];
			if (label == null || !label.StartsWith(RecordTableEnumerator.b("", 3)))
			{
				continue;
			}
			int[] levels = ParseInts(label.Substring(RecordTableEnumerator.b("", 3).Length).Split(new char[]
			{
				'+'
			}));
			if (levels == null)
			{
				continue;
			}
			// A lone level equal to the footer count names the last footer and writes nothing.
			if (levels.Length == 1 && levels[levels.Length - 1] == context.Footers().aqtq())
			{
				continue;
			}
			for (int position = 0; position < levels.Length; position++)
			{
				CellEntry3 entry = context.Footers().aqtp(levels[position] - 1);
				if (!entry.qof())
				{
					continue;
				}
				CellStyle2 style = null;
				int kind = 0;
				object[] pair = BuildArgs(levels[position] - 1, new CellStyle2[]
				{
					first,
					second,
					third
				});
				if (pair != null)
				{
					style = (CellStyle2)pair[0];
					kind = (int)pair[1];
				}
				if (style == null)
				{
					continue;
				}
				int firstCell = CountColumnsUpTo(levels[position] - 1);
				// Every listed level except the last gets a single cell at CountColumnsUpTo's
				// column with all four flags set.
				if (position != levels.Length - 1)
				{
					CellRecord4 record = new CellRecord4();
					record.tmd = true;
					record.tme = true;
					record.tmf = true;
					record.tmg = true;
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, firstCell], style, record, kind, cellTags[row, firstCell]);
					continue;
				}
				if (levels[position] == context.Footers().aqtq())
				{
					continue;
				}
				int lastCell = atri - 1;
				// When IsRangeEmpty holds for the entry, the run stops at ColumnOffset - 1 -
				// EndRow instead of atri - 1.
				if (IsRangeEmpty(levels[position] - 1))
				{
					lastCell = context.ColumnOffset - 1 - context.EndRow;
				}
				for (int cell = firstCell; cell <= lastCell; cell++)
				{
					CellRecord4 record = new CellRecord4();
					ApplyStyleFlags(record, cell, firstCell, lastCell);
					record.tmd = true;
					record.tme = true;
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, cell], style, record, kind, cellTags[row, cell]);
				}
			}
		}
	}
}
