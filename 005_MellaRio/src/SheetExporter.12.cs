/*
 * Writes styled records into the workbook's cell grid. Each block of cells gets a style, a fresh
 * BorderStyle5 and a record index, and is handed to CellWriter4.CopyRecordToTableByIndex. Every
 * writer first checks a workbook flag or a Headers()/Footers() count and returns early if it
 * fails. It then derives its bounds from CaretRow, StartRow, BottomOffset and EndRow, plus the
 * class's columnCount and columnCount2. The labelled writers read a level number from a label
 * suffix, and one of the Pick*Parts helpers maps that level to one of three styles and a record
 * index.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
	private void WriteCellRecords(CellStyle5 style)
	{
		if (!workbook.GetFlagBit2())
		{
			return;
		}
		// Last row index, inclusive: with CaretRow 5 and StartRow 2 it is 2, so rows 0 to 2 are
		// written, and a negative value writes nothing.
		int num = workbook.CaretRow - 1 - workbook.StartRow;
		int row = 0;
		while (row <= num)
		{
			int i = 0;
			while (i < columnCount2)
			{
				// A new BorderStyle5 per cell keeps flags set for one cell from reaching the next.
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForRange(border, row, 0, num);
				SetFlagsForMerge(border, i, 0, columnCount2 - 1);
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[row, i], style, border, 9, CellFlagTables[row, i]);
				i++;
			}
			row++;
		}
	}

	private void WriteColumnRecords(CellStyle5 style)
	{
		// All three must hold: both workbook flags and a positive Headers() count.
		if (!workbook.GetFlagBit1() || !workbook.GetFlagBit2() || workbook.Headers().aqsv() <= 0)
		{
			return;
		}
		// This is one row fewer than WriteCellRecords: with CaretRow 5 and StartRow 2, rows 0 and
		// 1 are written. Columns run from 0 to BottomOffset - 1 - EndRow inclusive, not to
		// columnCount2 - 1.
		int num = workbook.CaretRow - 2 - workbook.StartRow;
		int num2 = workbook.BottomOffset - 1 - workbook.EndRow;
		int i = 0;
		while (i <= num)
		{
			int column = 0;
			while (column <= num2)
			{
				BorderStyle5 border = new BorderStyle5();
				SetFlagsForRange(border, i, 0, num);
				SetFlagsForMerge(border, column, 0, num2);
				CellWriter4.CopyRecordToTableByIndex(workbook.Cells[i, column], style, border, 11, CellFlagTables[i, column]);
				column++;
			}
			i++;
		}
	}

	private void WriteLabeledRows(CellStyle5 firstStyle, CellStyle5 secondStyle, CellStyle5 thirdStyle)
	{
		// Needs at least two Headers() entries, a stricter test than WriteColumnRecords uses.
		if (workbook.Headers().aqsv() <= 1)
		{
			return;
		}
		// Columns before this offset are skipped, and columnLabels is read from entry 0 at the
		// offset: with BottomOffset 4 and EndRow 1, column 3 reads columnLabels[0].
		int num = workbook.BottomOffset - workbook.EndRow;
		int i = num;
		while (i < columnCount2)
		{
			string text = (string)columnLabels[i - num];
			// Only labels carrying the prefix are styled; a null or other label leaves that column
			// untouched.
			if (text != null && text.StartsWith(RecordTableEnumerator.b("䠼䠞䠬䐶䈲䠾䌪〄", 2)))
			{
				// The text after the prefix is the level. If it is not an integer, int.Parse
				// throws FormatException, which ends the whole method.
				int num2 = int.Parse(text.Substring(RecordTableEnumerator.b("䠼䠞䠬䐶䈲䠾䌪〄", 2).Length));
				int num3 = num2;
				CellStyle5 partStyle = null;
				int num4 = 0;
				object[] array = PickRangeParts(num3, new CellStyle5[3]
				{
					firstStyle,
					secondStyle,
					thirdStyle
				});
				partStyle = (CellStyle5)array[0];
				num4 = (int)array[1];
				// A level of zero or less, or a null style passed in, gives a null style here, so
				// the column is skipped.
				if (partStyle != null)
				{
					// Rows start at the level number itself and run to columnCount - 1, so level 2
					// styles rows 2 onward in this column.
					int num5 = num3;
					int num6 = num5;
					while (num6 < columnCount)
					{
						BorderStyle5 border = new BorderStyle5();
						SetFlagsForRange(border, num6, num5, columnCount - 1);
						border.tlk = true;
						border.tll = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[num6, i], partStyle, border, num4, CellFlagTables[num6, i]);
						num6++;
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Maps a level to a style and record index. Levels 1, 2 and 3 pick the first, second and third
	/// style with 15, 16 and 17. Above 3, even levels reuse the second style and odd levels the
	/// third, so 4 gives 16 and 5 gives 17. Zero or negative returns null and 0. The pair comes
	/// back as an object array, so callers cast element 0 to CellStyle5 and element 1 to int.
	/// </summary>
	private object[] PickRangeParts(int level, CellStyle5[] styles)
	{
		CellStyle5 item = null;
		int item2 = 0;
		if (level == 1)
		{
			item = styles[0];
			item2 = 15;
		}
		else if (level == 2)
		{
			item = styles[1];
			item2 = 16;
		}
		else if (level == 3)
		{
			item = styles[2];
			item2 = 17;
		}
		else if (level > 0)
		{
			int num = level % 2;
			if (num == 0)
			{
				item = styles[1];
				item2 = 16;
			}
			else
			{
				item = styles[2];
				item2 = 17;
			}
		}
		return new object[2]
		{
			item,
			item2
		};
	}

	private void WriteRowLabelCells(CellStyle5 style)
	{
		// Requires at least two Footers() entries, as the other row writers below also do.
		if (workbook.Footers().aqsv() <= 1)
		{
			return;
		}
		// Rows below CaretRow - StartRow are skipped, and rowKeys is indexed from 0 at that row.
		int num = workbook.CaretRow - workbook.StartRow;
		int i = num;
		while (i < columnCount)
		{
			string text = (string)rowKeys[i - num];
			// An exact match, not a prefix test, so no level is parsed and one style with record
			// index 18 is used.
			if (text != null && text == RecordTableEnumerator.b("ꄼꄞꄬꀶ橲ꄾꨪ魄컆", 3))
			{
				int num5 = 0;
				int num6 = num5;
				// Every column from 0 to columnCount2 - 1 of the matching row is written.
				while (num6 < columnCount2)
				{
					BorderStyle5 border = new BorderStyle5();
					SetFlagsForMerge(border, num6, num5, columnCount2 - 1);
					border.tli = true;
					border.tlj = true;
					CellWriter4.CopyRecordToTableByIndex(workbook.Cells[i, num6], style, border, 18, CellFlagTables[i, num6]);
					num6++;
				}
			}
			i++;
		}
	}

	private void WriteRangeRows(CellStyle5 firstStyle, CellStyle5 secondStyle, CellStyle5 thirdStyle)
	{
		if (workbook.Footers().aqsv() <= 1)
		{
			return;
		}
		int num = workbook.CaretRow - workbook.StartRow;
		int i = num;
		while (i < columnCount)
		{
			string text = (string)rowKeys[i - num];
			if (text != null && text.StartsWith(RecordTableEnumerator.b("ꄼꄞꄬꀶ橲ꄾꨪ魄컆", 12)))
			{
				int num2 = int.Parse(text.Substring(RecordTableEnumerator.b("ꄼꄞꄬꀶ橲ꄾꨪ魄컆", 12).Length));
				int num3 = num2;
				CellStyle5 partStyle = null;
				int num4 = 0;
				// PickLabelParts follows the same level rules as PickRangeParts, with record
				// indices 19 to 21.
				object[] array = PickLabelParts(num3, new CellStyle5[3]
				{
					firstStyle,
					secondStyle,
					thirdStyle
				});
				partStyle = (CellStyle5)array[0];
				num4 = (int)array[1];
				if (partStyle != null)
				{
					// The first column comes from CountSpan for level - 1, and the span ends at
					// columnCount2 - 1.
					int num5 = CountSpan(num3 - 1);
					int num6 = num5;
					while (num6 < columnCount2)
					{
						BorderStyle5 border = new BorderStyle5();
						SetFlagsForMerge(border, num6, num5, columnCount2 - 1);
						border.tli = true;
						border.tlj = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[i, num6], partStyle, border, num4, CellFlagTables[i, num6]);
						num6++;
					}
				}
			}
			i++;
		}
	}

	private void WriteNestedRows(CellStyle5 firstStyle, CellStyle5 secondStyle, CellStyle5 thirdStyle)
	{
		if (workbook.Footers().aqsv() <= 1)
		{
			return;
		}
		int num = workbook.CaretRow - workbook.StartRow;
		int i = num;
		while (i < columnCount)
		{
			string text = (string)rowKeys[i - num];
			// Same row scan and level parsing as WriteRangeRows, with its own prefix.
			if (text != null && text.StartsWith(RecordTableEnumerator.b("ᴼᴞᴬᰶಲᴾḪ℄⌆", 8)))
			{
				int num2 = int.Parse(text.Substring(RecordTableEnumerator.b("ᴼᴞᴬᰶಲᴾḪ℄⌆", 8).Length));
				int num3 = num2;
				CellStyle5 partStyle = null;
				int num4 = 0;
				object[] array = PickLabelParts(num3, new CellStyle5[3]
				{
					firstStyle,
					secondStyle,
					thirdStyle
				});
				partStyle = (CellStyle5)array[0];
				num4 = (int)array[1];
				if (partStyle != null)
				{
					int num5 = CountSpan(num3 - 1);
					int bottomOffset = workbook.BottomOffset;
					int endRow = workbook.EndRow;
					// The span ends at BottomOffset - 1 - EndRow inclusive, the same last column
					// WriteColumnRecords uses, instead of columnCount2 - 1. If CountSpan returns
					// more than this, nothing is written for the row.
					int num7 = bottomOffset - 1 - endRow;
					int num8 = num5;
					while (num8 <= num7)
					{
						BorderStyle5 border = new BorderStyle5();
						SetFlagsForMerge(border, num8, num5, num7);
						border.tli = true;
						border.tlj = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[i, num8], partStyle, border, num4, CellFlagTables[i, num8]);
						num8++;
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Uses the same prefix as WriteNestedRows and the same column span as WriteRangeRows, but each
	/// level's record index comes from the caller's CellIndex values.
	/// </summary>
	private void WriteIndexedRecords(CellStyle5 firstStyle, CellIndex firstIndex, CellStyle5 secondStyle, CellIndex secondIndex, CellStyle5 thirdStyle, CellIndex thirdIndex)
	{
		if (workbook.Footers().aqsv() <= 1)
		{
			return;
		}
		int num = workbook.CaretRow - workbook.StartRow;
		int i = num;
		while (i < columnCount)
		{
			string text = (string)rowKeys[i - num];
			if (text != null && text.StartsWith(RecordTableEnumerator.b("ᴼᴞᴬᰶಲᴾḪ℄⌆", 8)))
			{
				int num2 = int.Parse(text.Substring(RecordTableEnumerator.b("ᴼᴞᴬᰶಲᴾḪ℄⌆", 8).Length));
				int num3 = num2;
				CellStyle5 partStyle = null;
				int num4 = 0;
				// The CellIndex values are cast to int so PickIndexedParts can return them as
				// record indices.
				object[] array = PickIndexedParts(num3, new CellStyle5[3]
				{
					firstStyle,
					secondStyle,
					thirdStyle
				}, new int[3]
				{
					(int)firstIndex,
					(int)secondIndex,
					(int)thirdIndex
				});
				partStyle = (CellStyle5)array[0];
				num4 = (int)array[1];
				if (partStyle != null)
				{
					int num5 = CountSpan(num3 - 1);
					int num6 = columnCount2 - 1;
					int num7 = num5;
					while (num7 <= num6)
					{
						BorderStyle5 border = new BorderStyle5();
						SetFlagsForMerge(border, num7, num5, num6);
						border.tli = true;
						border.tlj = true;
						CellWriter4.CopyRecordToTableByIndex(workbook.Cells[i, num7], partStyle, border, num4, CellFlagTables[i, num7]);
						num7++;
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Same level rules as PickRangeParts, but the record index is taken from indices at the chosen
	/// style's position, so level 4 returns styles[1] with indices[1].
	/// </summary>
	private object[] PickIndexedParts(int level, CellStyle5[] styles, int[] indices)
	{
		CellStyle5 item = null;
		int item2 = 0;
		if (level == 1)
		{
			item = styles[0];
			item2 = indices[0];
		}
		else if (level == 2)
		{
			item = styles[1];
			item2 = indices[1];
		}
		else if (level == 3)
		{
			item = styles[2];
			item2 = indices[2];
		}
		else if (level > 0)
		{
			int num = level % 2;
			if (num == 0)
			{
				item = styles[1];
				item2 = indices[1];
			}
			else
			{
				item = styles[2];
				item2 = indices[2];
			}
		}
		return new object[2]
		{
			item,
			item2
		};
	}

	/// <summary>
	/// Same level rules as PickRangeParts, with record indices 19, 20 and 21, so level 6 gives the
	/// second style and 20.
	/// </summary>
	private object[] PickLabelParts(int level, CellStyle5[] styles)
	{
		CellStyle5 item = null;
		int item2 = 0;
		if (level == 1)
		{
			item = styles[0];
			item2 = 19;
		}
		else if (level == 2)
		{
			item = styles[1];
			item2 = 20;
		}
		else if (level == 3)
		{
			item = styles[2];
			item2 = 21;
		}
		else if (level > 0)
		{
			int num = level % 2;
			if (num == 0)
			{
				item = styles[1];
				item2 = 20;
			}
			else
			{
				item = styles[2];
				item2 = 21;
			}
		}
		return new object[2]
		{
			item,
			item2
		};
	}
}
