/*
 * Emits one CellRecord4 per cell over rectangular regions of context.CellGrid, passing each cell,
 * its cellTags entry, a target CellStyle2 and a numeric slot to
 * FormulaMerger.CopyCellFormulaIndexed. The two unlabeled writers cover a block bounded by the
 * context offsets and run only when context.Dirty is set. The labeled writers walk a label array
 * (atra for columns, columnLabels for rows) and keep entries that match a prefix looked up through
 * RecordTableEnumerator.GetString. Most of them also parse the rest of the label as a level and
 * pick a style and slot from it. Each record gets its range flags from ApplyBorderFlags or
 * ApplyStyleFlags before the copy.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	private void WriteRowRecords2(CellStyle2 target)
	{
		if (!context.Dirty)
		{
			return;
		}
		// lastRow is inclusive. With BaseIndex 10 and BaseRow 4 it is 5, so rows 0 through 5 are
		// written. A negative value writes nothing.
		int lastRow = context.BaseIndex - 1 - context.BaseRow;
		for (int row = 0; row <= lastRow; row++)
		{
			// Columns stop before atri, and atri - 1 is passed as the range end to
			// ApplyStyleFlags.
			for (int column = 0; column < atri; column++)
			{
				CellRecord4 record = new CellRecord4();
				// The record's own row is passed along with the range start 0 and end lastRow; the
				// column range is passed the same way on the next line.
				ApplyBorderFlags(record, row, 0, lastRow);
				ApplyStyleFlags(record, column, 0, atri - 1);
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], target, record, 9, cellTags[row, column]);
			}
		}
	}

	private void WriteColumnRecords2(CellStyle2 target)
	{
		// All three guards must pass: Visible, Dirty, and at least one header entry.
		if (!context.Visible)
		{
			return;
		}
		if (!context.Dirty)
		{
			return;
		}
		if (context.Headers().GetCount() <= 0)
		{
			return;
		}
		// This uses one row fewer than WriteRowRecords2 and bounds columns by ColumnOffset - 1 -
		// EndRow instead of atri, both inclusive. For example, ColumnOffset 8 with EndRow 3 gives
		// columns 0 to 4.
		int lastRow = context.BaseIndex - 2 - context.BaseRow;
		int lastColumn = context.ColumnOffset - 1 - context.EndRow;
		for (int row = 0; row <= lastRow; row++)
		{
			for (int column = 0; column <= lastColumn; column++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyBorderFlags(record, row, 0, lastRow);
				ApplyStyleFlags(record, column, 0, lastColumn);
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], target, record, 11, cellTags[row, column]);
			}
		}
	}

	private void WriteLabeledRecords(CellStyle2 first, CellStyle2 second, CellStyle2 third)
	{
		int key = 14;
		// At least two header entries are required.
		if (context.Headers().GetCount() <= 1)
		{
			return;
		}
		// start maps grid columns onto atra, so column start reads atra[0].
		int start = context.ColumnOffset - context.EndRow;
		for (int column = start; column < atri; column++)
		{
			string label = (string)atra[column - start];
			if (label == null)
			{
				continue;
			}
			if (!label.StartsWith(RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}
			// The text after the prefix is parsed as the level. int.Parse throws FormatException
			// if that text is empty or not an integer.
			int level = int.Parse(label.Substring(RecordTableEnumerator.GetString("", key).Length));
			object[] pair = SelectRecordPair(level, new CellStyle2[3] { first, second, third });
			CellStyle2 style = (CellStyle2)pair[0];
			int slot = (int)pair[1];
			if (style == null)
			{
				// A level of zero or below yields a null style, so the column is skipped.
				continue;
			}
			// Rows start at the level itself, so a level-2 column gets records from row 2 to atrh
			// - 1.
			for (int row = level; row < atrh; row++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyBorderFlags(record, row, level, atrh - 1);
				record.IsRowLabel = true;
				record.IsRowLabelSpan = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, slot, cellTags[row, column]);
			}
		}
	}

	private object[] SelectRecordPair(int level, CellStyle2[] styles)
	{
		CellStyle2 style = null;
		int slot = 0;
		// Levels 1 to 3 map to the three styles in order, with slots 15 to 17.
		if (level == 1)
		{
			style = styles[0];
			slot = 15;
		}
		else if (level == 2)
		{
			style = styles[1];
			slot = 16;
		}
		else if (level == 3)
		{
			style = styles[2];
			slot = 17;
		}
		else if (level > 0)
		{
			// Above 3, odd levels reuse the third style and even levels reuse the second. For
			// example, level 4 gives slot 16 and level 5 gives slot 17.
			if (level % 2 != 0)
			{
				style = styles[2];
				slot = 17;
			}
			else
			{
				style = styles[1];
				slot = 16;
			}
		}
		// The style sits at index 0 and the boxed slot at index 1. Callers cast both back.
		return new object[2] { style, slot };
	}

	private void WriteColumnLabeledRecords(CellStyle2 target)
	{
		int key = 10;
		// At least two footer entries are required.
		if (context.Footers().GetCount() <= 1)
		{
			return;
		}
		// start maps grid rows onto columnLabels, so row start reads columnLabels[0].
		int start = context.BaseIndex - context.BaseRow;
		for (int row = start; row < atrh; row++)
		{
			string label = (string)columnLabels[row - start];
			if (label == null)
			{
				continue;
			}
			// This is an exact match rather than a prefix, so no level is parsed. Every column
			// from 0 to atri - 1 uses slot 18.
			if (!(label == RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}
			int first = 0;
			for (int column = first; column < atri; column++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyStyleFlags(record, column, first, atri - 1);
				record.IsColumnLabel = true;
				record.IsColumnLabelSpan = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], target, record, 18, cellTags[row, column]);
			}
		}
	}

	private void WriteRowLabeledRecords(CellStyle2 first, CellStyle2 second, CellStyle2 third)
	{
		int key = 10;
		if (context.Footers().GetCount() <= 1)
		{
			return;
		}
		int start = context.BaseIndex - context.BaseRow;
		for (int row = start; row < atrh; row++)
		{
			string label = (string)columnLabels[row - start];
			if (label == null)
			{
				continue;
			}
			if (!label.StartsWith(RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}
			int level = int.Parse(label.Substring(RecordTableEnumerator.GetString("", key).Length));
			object[] pair = SelectNestedPair(level, new CellStyle2[3] { first, second, third });
			CellStyle2 style = (CellStyle2)pair[0];
			int slot = (int)pair[1];
			if (style == null)
			{
				continue;
			}
			// The first column comes from CountColumnsUpTo(level - 1), so level 1 passes 0.
			int firstColumn = CountColumnsUpTo(level - 1);
			for (int column = firstColumn; column < atri; column++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyStyleFlags(record, column, firstColumn, atri - 1);
				record.IsColumnLabel = true;
				record.IsColumnLabelSpan = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, slot, cellTags[row, column]);
			}
		}
	}

	private void WriteNestedRecords(CellStyle2 first, CellStyle2 second, CellStyle2 third)
	{
		// Key 1 looks up a different prefix. Apart from that and the column end, the flow matches
		// WriteRowLabeledRecords.
		int key = 1;
		if (context.Footers().GetCount() <= 1)
		{
			return;
		}
		int start = context.BaseIndex - context.BaseRow;
		for (int row = start; row < atrh; row++)
		{
			string label = (string)columnLabels[row - start];
			if (label == null)
			{
				continue;
			}
			if (!label.StartsWith(RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}
			int level = int.Parse(label.Substring(RecordTableEnumerator.GetString("", key).Length));
			object[] pair = SelectNestedPair(level, new CellStyle2[3] { first, second, third });
			CellStyle2 style = (CellStyle2)pair[0];
			int slot = (int)pair[1];
			if (style == null)
			{
				continue;
			}
			int firstColumn = CountColumnsUpTo(level - 1);
			// The column end is ColumnOffset - 1 - EndRow, inclusive, as in WriteColumnRecords2.
			int lastColumn = context.ColumnOffset - 1 - context.EndRow;
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyStyleFlags(record, column, firstColumn, lastColumn);
				record.IsColumnLabel = true;
				record.IsColumnLabelSpan = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, slot, cellTags[row, column]);
			}
		}
	}

	private void WriteIndexedRecords(CellStyle2 first, BindingKey firstKey, CellStyle2 second, BindingKey secondKey, CellStyle2 third, BindingKey thirdKey)
	{
		int key = 10;
		if (context.Footers().GetCount() <= 1)
		{
			return;
		}
		int start = context.BaseIndex - context.BaseRow;
		for (int row = start; row < atrh; row++)
		{
			string label = (string)columnLabels[row - start];
			if (label == null)
			{
				continue;
			}
			if (!label.StartsWith(RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}
			int level = int.Parse(label.Substring(RecordTableEnumerator.GetString("", key).Length));
			CellStyle2[] styles = new CellStyle2[3] { first, second, third };
			// The slots are the callers' BindingKey values cast to int, taken in the same order as
			// the styles.
			int[] slots = new int[3] { (int)firstKey, (int)secondKey, (int)thirdKey };
			object[] pair = SelectIndexedPair(level, styles, slots);
			CellStyle2 style = (CellStyle2)pair[0];
			int slot = (int)pair[1];
			if (style == null)
			{
				continue;
			}
			int firstColumn = CountColumnsUpTo(level - 1);
			for (int column = firstColumn; column < atri; column++)
			{
				CellRecord4 record = new CellRecord4();
				ApplyStyleFlags(record, column, firstColumn, atri - 1);
				record.IsColumnLabel = true;
				record.IsColumnLabelSpan = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], style, record, slot, cellTags[row, column]);
			}
		}
	}

	private object[] SelectIndexedPair(int level, CellStyle2[] styles, int[] slots)
	{
		// This uses the same level mapping as SelectRecordPair, but the slot is read from slots at
		// the same index as the chosen style.
		CellStyle2 style = null;
		int slot = 0;
		if (level == 1)
		{
			style = styles[0];
			slot = slots[0];
		}
		else if (level == 2)
		{
			style = styles[1];
			slot = slots[1];
		}
		else if (level == 3)
		{
			style = styles[2];
			slot = slots[2];
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				style = styles[2];
				slot = slots[2];
			}
			else
			{
				style = styles[1];
				slot = slots[1];
			}
		}
		return new object[2] { style, slot };
	}

	private object[] SelectNestedPair(int level, CellStyle2[] styles)
	{
		// This uses the same level mapping with fixed slots 19, 20 and 21. Level 0 or below
		// returns a null style and slot 0.
		CellStyle2 style = null;
		int slot = 0;
		if (level == 1)
		{
			style = styles[0];
			slot = 19;
		}
		else if (level == 2)
		{
			style = styles[1];
			slot = 20;
		}
		else if (level == 3)
		{
			style = styles[2];
			slot = 21;
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				style = styles[2];
				slot = 21;
			}
			else
			{
				style = styles[1];
				slot = 20;
			}
		}
		return new object[2] { style, slot };
	}
}
