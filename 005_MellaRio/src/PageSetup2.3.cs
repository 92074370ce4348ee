/*
 * Stores four geometry values (column, columnSpan, rowOffset, lineSize) and a style code, and
 * keeps the context's segment list in step with them. ParseLayout and ApplyGeometry fill the four
 * values, pass overflow counts to the context through kwh and kvb, then call BuildSegments.
 * BuildSegments replaces the context's segment list and sets style to the code of the last
 * selection it adds. Alignment and SetAlignment translate style to and from TextAlign, depending
 * on which of lineSize and rowOffset are nonzero. AdjustColumns and AdjustRows shift the values
 * and the current segment ranges by a signed delta.
 */
using System;

internal partial class PageSetup2
{
	private RecordContext context;

	private int column;

	private short columnSpan;

	private int rowOffset;

	private int lineSize;

	/// <summary>
	/// Starts at 3, which is also the code SetAlignment writes when lineSize and rowOffset are both
	/// zero.
	/// </summary>
	private byte style = 3;

	internal PageSetup2(RecordContext context)
	{
		this.context = context;
	}

	public int Column()
	{
		return column;
	}

	public void SetColumn(int value)
	{
		column = value;
	}

	public int ColumnSpan()
	{
		return columnSpan;
	}

	public void SetColumnSpan(int value)
	{
		// In an unchecked context the cast truncates, so ints outside the short range wrap.
		columnSpan = (short)value;
	}

	/// <summary>
	/// Picks a TextAlign group from whether lineSize and rowOffset are nonzero, then uses style
	/// within that group. Example: lineSize 5, rowOffset 0 and style 1 give MiddleRight, while any
	/// other style gives MiddleCenter.
	/// </summary>
	public TextAlign Alignment()
	{
		if (lineSize != 0)
		{
			if (rowOffset != 0)
			{
				switch (style)
				{
				case 0:
					return TextAlign.TopRight;
				case 1:
					return TextAlign.BottomRight;
				case 2:
					return TextAlign.TopCenter;
				default:
					return TextAlign.BottomCenter;
				}
			}
			if (style == 1)
			{
				return TextAlign.MiddleRight;
			}
			return TextAlign.MiddleCenter;
		}
		if (rowOffset != 0)
		{
			if (style == 2)
			{
				return TextAlign.TopLeft;
			}
			return TextAlign.BottomLeft;
		}
		return TextAlign.MiddleLeft;
	}

	/// <summary>
	/// Reverses Alignment for the current lineSize and rowOffset case. A value outside that case's
	/// group leaves style unchanged; for example, TopLeft with lineSize 5 and rowOffset 0 does
	/// nothing. When both are zero, any value resets style to 3.
	/// </summary>
	public void SetAlignment(TextAlign value)
	{
		if (lineSize != 0)
		{
			if (rowOffset != 0)
			{
				switch (value)
				{
				case TextAlign.TopCenter:
					style = 2;
					break;
				case TextAlign.TopRight:
					style = 0;
					break;
				case TextAlign.BottomCenter:
					style = 3;
					break;
				case TextAlign.BottomRight:
					style = 1;
					break;
				}
			}
			else
			{
				switch (value)
				{
				case TextAlign.MiddleCenter:
					style = 3;
					break;
				case TextAlign.MiddleRight:
					style = 1;
					break;
				}
			}
		}
		else if (rowOffset != 0)
		{
			if (value == TextAlign.TopLeft)
			{
				style = 2;
			}
			else if (value == TextAlign.BottomLeft)
			{
				style = 3;
			}
		}
		else
		{
			style = 3;
		}
	}

	internal byte Style()
	{
		return style;
	}

	internal void SetStyle(byte value)
	{
		style = value;
	}

	/// <summary>
	/// Returns early unless index is below columnSpan, a shrink would leave lineSize at least 1,
	/// and index lies in the window that starts at kwz and is lineSize wide.
	/// </summary>
	internal void AdjustColumns(int index, int delta)
	{
		if (columnSpan <= index)
		{
			return;
		}
		if (lineSize <= 1 && delta < 0)
		{
			return;
		}
		int num = context.kwz();
		if (index < num || index >= num + lineSize)
		{
			return;
		}
		int num2 = lineSize + delta;
		if (num2 > 0)
		{
			lineSize = num2;
		}
		else
		{
			// Clamps the shrink so lineSize ends at 1. Example: lineSize 3 and delta -5 give num2
			// -2, so delta becomes -2 and lineSize becomes 1.
			delta = -lineSize + 1;
			lineSize = 1;
		}
		SegmentList segments = context.kwo();
		bool flag = false;
		// Uses the clamped delta, so columnSpan moves by the same amount as lineSize.
		columnSpan += (short)delta;
		for (int i = 0; i < segments.Count; i++)
		{
			RangeSelection2 selection = (RangeSelection2)segments[i];
			for (int j = 0; j < selection.Ranges.Count; j++)
			{
				flag = false;
				CellRange3 range = (CellRange3)selection.Ranges[j];
				range = LayoutMath.rcn(range, index, delta, ref flag);
				// When rcn sets the flag, the original range is kept and its adjusted value is
				// dropped.
				if (!flag)
				{
					selection.Ranges[j] = range;
				}
			}
			if (selection.FirstColumn >= index)
			{
				selection.FirstColumn = selection.FirstColumn + delta;
				// A selection shifted left past the first column is pinned at 0.
				if (selection.FirstColumn < 0)
				{
					selection.FirstColumn = 0;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors AdjustColumns using column, rowOffset, kwy and rco.
	/// </summary>
	internal void AdjustRows(int index, int delta)
	{
		if (column <= index)
		{
			return;
		}
		if (rowOffset <= 1 && delta < 0)
		{
			return;
		}
		int num = context.kwy();
		if (index < num || index >= num + rowOffset)
		{
			return;
		}
		int num2 = rowOffset + delta;
		if (num2 > 0)
		{
			rowOffset = num2;
		}
		else
		{
			delta = -rowOffset + 1;
			rowOffset = 1;
		}
		column += delta;
		SegmentList segments = context.kwo();
		bool flag = false;
		for (int i = 0; i < segments.Count; i++)
		{
			RangeSelection2 selection = (RangeSelection2)segments[i];
			for (int j = 0; j < selection.Ranges.Count; j++)
			{
				flag = false;
				CellRange3 range = (CellRange3)selection.Ranges[j];
				range = LayoutMath.rco(range, index, delta, ref flag);
				if (!flag)
				{
					selection.Ranges[j] = range;
				}
			}
			if (selection.FirstRow >= index)
			{
				selection.FirstRow = selection.FirstRow + delta;
				// Unlike AdjustColumns, a shifted FirstRow is pinned at index rather than at 0.
				if (selection.FirstRow < index)
				{
					selection.FirstRow = index;
				}
			}
		}
	}

	/// <summary>
	/// Copies only the geometry and style; this instance keeps its own context.
	/// </summary>
	internal void CopyFrom(PageSetup2 other)
	{
		column = other.column;
		columnSpan = other.columnSpan;
		rowOffset = other.rowOffset;
		lineSize = other.lineSize;
		style = other.style;
	}

	internal int ColumnIndex()
	{
		return column;
	}

	internal void SetColumnIndex(int value)
	{
		column = value;
	}

	internal int SpanWidth()
	{
		return columnSpan;
	}

	internal void SetSpanWidth(int value)
	{
		columnSpan = (short)value;
	}

	internal int RowOffset()
	{
		return rowOffset;
	}

	internal void SetRowOffset(int value)
	{
		rowOffset = value;
	}

	internal int LineSize()
	{
		return lineSize;
	}

	internal void SetLineSize(int value)
	{
		lineSize = value;
	}

	/// <summary>
	/// Computes rowOffset from the column widths and lineSize from the row heights up to the parsed
	/// split. Counts beyond 15 columns or 8 rows replace the sum with a fixed cap.
	/// </summary>
	internal void ParseLayout(string reference)
	{
		int splitColumn;
		int splitRow;
		CellReferenceParser2.atin(reference, out splitColumn, out splitRow);
		if (splitColumn != 0)
		{
			if (splitRow == 0)
			{
				lineSize = 0;
				if (splitColumn >= 15)
				{
					rowOffset = 4275;
				}
				else
				{
					BlobResolver widths = context.kui();
					rowOffset = 0;
					for (int i = 0; i < splitColumn; i++)
					{
						// Each width is rounded on its own before it is added. Example: a width of
						// 8.43 gives 168.6 + 0.5, which truncates to 169.
						rowOffset += (int)(widths.afbn(i) * 20.0 + 0.5);
					}
				}
				column = splitColumn;
				columnSpan = 0;
			}
			else
			{
				if (splitColumn >= 15)
				{
					rowOffset = 4275;
				}
				else
				{
					BlobResolver widths = context.kui();
					rowOffset = 0;
					for (int i = 0; i < splitColumn; i++)
					{
						rowOffset += (int)(widths.afbn(i) * 20.0 + 0.5);
					}
				}
				if (splitRow >= 8)
				{
					lineSize = 8070;
				}
				else
				{
					BlobResolver heights = context.kui();
					lineSize = 0;
					for (int j = 0; j < splitRow; j++)
					{
						lineSize += heights.afcb(j);
					}
					// Heights are summed raw and then scaled and rounded once, unlike the widths
					// above.
					lineSize = (int)(lineSize * 72f * 20f / context.kuf().shh() + 0.5);
				}
				column = splitColumn;
				columnSpan = (short)splitRow;
			}
		}
		else if (splitRow != 0)
		{
			rowOffset = 0;
			if (splitRow < 8)
			{
				BlobResolver heights = context.kui();
				lineSize = 0;
				for (int j = 0; j < splitRow; j++)
				{
					lineSize += heights.afcb(j);
				}
				lineSize = (int)(lineSize * 72f * 20f / context.kuf().shh() + 0.5);
			}
			else
			{
				lineSize = 8070;
			}
			columnSpan = (short)splitRow;
			column = 0;
		}
		else
		{
			// With no split in the reference, every value takes its cap.
			lineSize = 8070;
			rowOffset = 4275;
			column = 15;
			columnSpan = 8;
		}
		// Passes only the count past each cap. Example: splitColumn 20 sends kwh(5), and splitRow
		// 3 sends kvb(0).
		context.kwh(splitColumn - 15 > 0 ? splitColumn - 15 : 0);
		context.kvb(splitRow - 8 > 0 ? splitRow - 8 : 0);
		BuildSegments();
	}

	/// <summary>
	/// Always adds selection 3 first, spanning kwy and kwz. Each branch ends with a selection
	/// spanning column and columnSpan and sets style to that selection's code.
	/// </summary>
	internal void BuildSegments()
	{
		SegmentList segments = new SegmentList(context);
		context.kub(segments);
		RangeSelection2 selection = null;
		// This branch also handles column 0 with columnSpan 0, which produces codes 3 and 1.
		if (column == 0)
		{
			selection = new RangeSelection2(3);
			selection.ExtendSelection(context.kwy(), context.kwz());
			segments.Add(selection);
			selection = new RangeSelection2(1);
			style = 1;
			selection.ExtendSelection(column, columnSpan);
			segments.Add(selection);
		}
		else if (columnSpan != 0)
		{
			selection = new RangeSelection2(3);
			selection.ExtendSelection(context.kwy(), context.kwz());
			segments.Add(selection);
			selection = new RangeSelection2(2);
			selection.ExtendSelection(column, context.kwz());
			segments.Add(selection);
			selection = new RangeSelection2(1);
			selection.ExtendSelection(context.kwy(), columnSpan);
			segments.Add(selection);
			selection = new RangeSelection2(0);
			style = 0;
			selection.ExtendSelection(column, columnSpan);
			segments.Add(selection);
		}
		else
		{
			selection = new RangeSelection2(3);
			selection.ExtendSelection(context.kwy(), context.kwz());
			segments.Add(selection);
			selection = new RangeSelection2(2);
			style = 2;
			selection.ExtendSelection(column, columnSpan);
			segments.Add(selection);
		}
	}

	internal void SetBounds(int newOffset, int newSize, int newColumn, int newSpan)
	{
		rowOffset = newOffset;
		lineSize = newSize;
		column = newColumn;
		columnSpan = (short)newSpan;
	}

	/// <summary>
	/// Makes the same assignments as SetBounds, but takes the column and span first.
	/// </summary>
	internal void SetRegion(int newColumn, int newSpan, int newOffset, int newSize)
	{
		rowOffset = newOffset;
		lineSize = newSize;
		column = newColumn;
		columnSpan = (short)newSpan;
	}

	/// <summary>
	/// A zero offset clears the column and a zero size clears the span. lineSize and rowOffset are
	/// then clamped so they never exceed the span and the column.
	/// </summary>
	internal void ApplyGeometry(int newColumn, int newSpan, int newOffset, int newSize)
	{
		if (newOffset == 0)
		{
			newColumn = 0;
		}
		if (newSize == 0)
		{
			newSpan = 0;
		}
		if (newColumn == 0 && newSpan == 0)
		{
			// Thrown when the clearing above leaves both the column and the span at zero.
			throw new ArgumentException();
		}
		column = newColumn;
		columnSpan = (short)newSpan;
		rowOffset = newOffset;
		lineSize = newSize;
		int num = 0;
		int num2 = 0;
		if (newColumn != 0)
		{
			if (newSpan != 0)
			{
				style = 0;
				if (newSize <= newSpan)
				{
					num2 = newSpan - newSize;
				}
				else
				{
					lineSize = newSpan;
					num2 = 0;
				}
			}
			else
			{
				num2 = 0;
				style = 2;
				lineSize = 0;
			}
			if (newOffset <= newColumn)
			{
				num = newColumn - newOffset;
			}
			else
			{
				rowOffset = newColumn;
				num = 0;
			}
		}
		else
		{
			style = 1;
			rowOffset = 0;
			num = 0;
			if (newSize <= newSpan)
			{
				num2 = newSpan - newSize;
			}
			else
			{
				lineSize = newSpan;
				num2 = 0;
			}
		}
		BlobResolver resolver = context.kui();
		if (num != 0)
		{
			// The loop start is fixed at the initial num. Example: newColumn 10 and newOffset 4
			// give num 6; i runs from 6 to 9, and each found cell whose ails() is true lowers num
			// by one.
			for (int i = num; i < newColumn; i++)
			{
				int index = resolver.afay().uul(i);
				if (index == -1)
				{
					continue;
				}
				Cell3 cell = resolver.afay().uuh(index);
				if (cell.ails())
				{
					num--;
				}
			}
		}
		if (num2 != 0)
		{
			for (int j = num2; j < newSpan; j++)
			{
				int index2 = resolver.afci().aphf(j);
				if (index2 == -1)
				{
					continue;
				}
				GlyphCache glyphs = resolver.afci().aphb(index2);
				if (glyphs.wnb())
				{
					num2--;
				}
			}
		}
		// Sends the reduced counts before BuildSegments rebuilds the list from the new fields.
		context.kwh(num);
		context.kvb(num2);
		BuildSegments();
	}
}
