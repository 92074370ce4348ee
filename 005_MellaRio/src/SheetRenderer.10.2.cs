/*
 * Paints styled cells into regions of the sheet grid through CellPainter.han, passing it a grid
 * cell, a target range, a fresh CellStyle2, a format number and the matching cellFormats entry.
 * Each method first returns early unless the apmf count from asie.Primary() or asie.Secondary() is
 * large enough. The marker methods walk labels in rowNames or asiy, keep those that start with or
 * equal a RecordTableEnumerator.b string, and parse the rest of the label as an integer level. One
 * of the Pick helpers then turns that level into a range and format pair.
 */
using System ;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	private void WriteGrid(CellRange range)
	{
		// Nothing is painted unless both totals flags are on and Primary().apmf() is positive.
		if (!asie.ShowRowTotals() || !asie.ShowColumnTotals() || asie.Primary().apmf() <= 0)
		{
			return;
		}
		// Both bounds are inclusive. With BaseRow 5 and Left 1, lastRow is 2 and rows 0 to 2 are
		// painted; a negative bound paints nothing.
		int lastRow = asie.BaseRow - 2 - asie.Left;
		int lastColumn = asie.Center - 1 - asie.Top;
		for (int row = 0; row <= lastRow; row++)
		{
			for (int column = 0; column <= lastColumn; column++)
			{
				CellStyle2 style = new CellStyle2();
				// Each style is new, so border flags set for one cell never carry over to the
				// next.
				SetBorderEdges(style, row, 0, lastRow);
				SetBorderSides(style, column, 0, lastColumn);
				CellPainter.han(asie.Grid[row, column], range, style, 11, cellFormats[row, column]);
			}
		}
	}

	private void ApplyRowMarkers(CellRange first, CellRange second, CellRange third)
	{
		int markerKey = 13;
		if (asie.Primary().apmf() <= 1)
		{
			return;
		}
		// rowNames is read from index 0 while row starts at this offset, so label i belongs to row
		// start + i.
		int start = asie.Center - asie.Top;
		for (int row = start; row < rowCount; row++)
		{
			string text = (string)rowNames[row - start];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", markerKey)))
			{
				continue;
			}
			// The text after the prefix must be an integer, or int.Parse throws and stops the
			// whole pass.
			int level = int.Parse(text.Substring(RecordTableEnumerator.b("", markerKey).Length));
			object[] picked = PickValuePair(level, new CellRange[3] { first, second, third });
			CellRange target = (CellRange)picked[0];
			int format = (int)picked[1];
			// Levels of zero or below come back with a null range, and those rows are skipped.
			if (target == null)
			{
				continue;
			}
			// Painting starts at the column equal to the level, so deeper levels begin further
			// right.
			for (int column = level; column < columnCount; column++)
			{
				CellStyle2 style = new CellStyle2();
				SetBorderEdges(style, column, level, columnCount - 1);
				style.tbi = true;
				style.tbj = true;
				CellPainter.han(asie.Grid[column, row], target, style, format, cellFormats[column, row]);
			}
		}
	}

	/// <summary>
	/// Maps a level to a range and format pair. Levels 1, 2 and 3 take ranges 0, 1 and 2 with
	/// formats 15, 16 and 17. Above 3 the level alternates: 5 gives ranges[2] and 17, and 4 gives
	/// ranges[1] and 16.
	/// </summary>
	private object[] PickValuePair(int level, CellRange[] ranges)
	{
		CellRange item = null;
		int format = 0;
		if (level == 1)
		{
			item = ranges[0];
			format = 15;
		}
		else if (level == 2)
		{
			item = ranges[1];
			format = 16;
		}
		else if (level == 3)
		{
			item = ranges[2];
			format = 17;
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				item = ranges[2];
				format = 17;
			}
			else
			{
				item = ranges[1];
				format = 16;
			}
		}
		// Callers unpack this by casting index 0 to CellRange and index 1 to int.
		return new object[2] { item, format };
	}

	private void WriteTransposedGrid(CellRange range)
	{
		int markerKey = 14;
		if (asie.Secondary().apmf() <= 1)
		{
			return;
		}
		int start = asie.BaseRow - asie.Left;
		for (int column = start; column < columnCount; column++)
		{
			string text = (string)asiy[column - start];
			// Unlike the prefix checks in the marker methods, this needs the whole label to equal
			// the string.
			if (text == null || !(text == RecordTableEnumerator.b("", markerKey)))
			{
				continue;
			}
			int first = 0;
			for (int row = first; row < rowCount; row++)
			{
				CellStyle2 style = new CellStyle2();
				SetBorderSides(style, row, first, rowCount - 1);
				style.tbg = true;
				style.tbh = true;
				CellPainter.han(asie.Grid[column, row], range, style, 18, cellFormats[column, row]);
			}
		}
	}

	private void ApplyColumnMarkers(CellRange first, CellRange second, CellRange third)
	{
		int markerKey = 4;
		if (asie.Secondary().apmf() <= 1)
		{
			return;
		}
		int start = asie.BaseRow - asie.Left;
		for (int column = start; column < columnCount; column++)
		{
			string text = (string)asiy[column - start];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", markerKey)))
			{
				continue;
			}
			int level = int.Parse(text.Substring(RecordTableEnumerator.b("", markerKey).Length));
			object[] picked = PickValues(level, new CellRange[3] { first, second, third });
			CellRange target = (CellRange)picked[0];
			int format = (int)picked[1];
			if (target == null)
			{
				continue;
			}
			// Painting starts at the row that FindCellCount returns for the level below, so each
			// level starts at its own row.
			int firstRow = FindCellCount(level - 1);
			for (int row = firstRow; row < rowCount; row++)
			{
				CellStyle2 style = new CellStyle2();
				SetBorderSides(style, row, firstRow, rowCount - 1);
				style.tbg = true;
				style.tbh = true;
				CellPainter.han(asie.Grid[column, row], target, style, format, cellFormats[column, row]);
			}
		}
	}

	private void ApplyMarkers(CellRange first, CellRange second, CellRange third)
	{
		int markerKey = 16;
		if (asie.Secondary().apmf() <= 1)
		{
			return;
		}
		int start = asie.BaseRow - asie.Left;
		for (int column = start; column < columnCount; column++)
		{
			string text = (string)asiy[column - start];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", markerKey)))
			{
				continue;
			}
			int level = int.Parse(text.Substring(RecordTableEnumerator.b("", markerKey).Length));
			object[] picked = PickValues(level, new CellRange[3] { first, second, third });
			CellRange target = (CellRange)picked[0];
			int format = (int)picked[1];
			if (target == null)
			{
				continue;
			}
			int firstRow = FindCellCount(level - 1);
			// Unlike ApplyColumnMarkers, this stops at an inclusive bound taken from Center and
			// Top instead of at rowCount.
			int lastRow = asie.Center - 1 - asie.Top;
			for (int row = firstRow; row <= lastRow; row++)
			{
				CellStyle2 style = new CellStyle2();
				SetBorderSides(style, row, firstRow, lastRow);
				style.tbg = true;
				style.tbh = true;
				CellPainter.han(asie.Grid[column, row], target, style, format, cellFormats[column, row]);
			}
		}
	}

	private void ApplyPairedMarkers(CellRange first, CellReference2 firstFormat, CellRange second, CellReference2 secondFormat, CellRange third, CellReference2 thirdFormat)
	{
		int markerKey = 17;
		if (asie.Secondary().apmf() <= 1)
		{
			return;
		}
		int start = asie.BaseRow - asie.Left;
		for (int column = start; column < columnCount; column++)
		{
			string text = (string)asiy[column - start];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", markerKey)))
			{
				continue;
			}
			int level = int.Parse(text.Substring(RecordTableEnumerator.b("", markerKey).Length));
			CellRange[] ranges = new CellRange[3] { first, second, third };
			// The caller gives the formats here, in the same order as the ranges, instead of fixed
			// numbers.
			int[] formats = new int[3] { (int)firstFormat, (int)secondFormat, (int)thirdFormat };
			object[] picked = PickPairedValues(level, ranges, formats);
			CellRange target = (CellRange)picked[0];
			int format = (int)picked[1];
			if (target == null)
			{
				continue;
			}
			int firstRow = FindCellCount(level - 1);
			for (int row = firstRow; row < rowCount; row++)
			{
				CellStyle2 style = new CellStyle2();
				SetBorderSides(style, row, firstRow, rowCount - 1);
				style.tbg = true;
				style.tbh = true;
				CellPainter.han(asie.Grid[column, row], target, style, format, cellFormats[column, row]);
			}
		}
	}

	/// <summary>
	/// Uses the same level rule as PickValuePair, but takes each format from the formats array at
	/// the same index as the chosen range.
	/// </summary>
	private object[] PickPairedValues(int level, CellRange[] ranges, int[] formats)
	{
		CellRange item = null;
		int format = 0;
		if (level == 1)
		{
			item = ranges[0];
			format = formats[0];
		}
		else if (level == 2)
		{
			item = ranges[1];
			format = formats[1];
		}
		else if (level == 3)
		{
			item = ranges[2];
			format = formats[2];
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				item = ranges[2];
				format = formats[2];
			}
			else
			{
				item = ranges[1];
				format = formats[1];
			}
		}
		return new object[2] { item, format };
	}

	/// <summary>
	/// Uses the same level rule with formats 19, 20 and 21. A level of 6 gives ranges[1] and 20.
	/// </summary>
	private object[] PickValues(int level, CellRange[] ranges)
	{
		CellRange item = null;
		int format = 0;
		if (level == 1)
		{
			item = ranges[0];
			format = 19;
		}
		else if (level == 2)
		{
			item = ranges[1];
			format = 20;
		}
		else if (level == 3)
		{
			item = ranges[2];
			format = 21;
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				item = ranges[2];
				format = 21;
			}
			else
			{
				item = ranges[1];
				format = 20;
			}
		}
		return new object[2] { item, format };
	}
}
