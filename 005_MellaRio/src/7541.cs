/*
 * Two independent helpers for parsing: a text filter that moves a shared parse context to its next
 * state by peeking at the first character of pending text, and a value type holding a start and an
 * end cell coordinate pair. The filter's only work is choosing the state; it returns Handled once
 * one is set.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Exceptions;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parsing;

using MellaRio.Core.Spreadsheet.Collections;


internal class LineEndingReader : TextFilter
{
	// Methods
	public LineEndingReader(ParseContext formula)
	{
		Context = formula;
	}

	public override ParseResult ReadLineBreak(ref string txtValue)
	{
		// An empty string returns NeedMoreData and leaves the current state unchanged.
		if (txtValue.Length == 0)
		{
			return ParseResult.NeedMoreData;
		}

		// Only the first character is examined, and txtValue itself is not modified.
		char current = txtValue[0];
		if (current == '\n' || current == '\r')
		{
			Context.CurrentState = Context.LineBreakState;
			return ParseResult.Handled;
		}

		if (current == '&')
		{
			Context.CurrentState = Context.EntityState;
			return ParseResult.Handled;
		}

		// Any other character, including a space, selects the text state.
		Context.CurrentState = Context.TextState;
		return ParseResult.Handled;
	}
}

internal struct CellRange2 : IComparable
{
	// Methods
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(FirstRow);
		builder.Append(RecordTableEnumerator.DecodeString("", 0));
		builder.Append(FirstColumn);
		builder.Append(' ');
		builder.Append(LastRow);
		builder.Append(RecordTableEnumerator.DecodeString("", 0));
		builder.Append(LastColumn);
		return builder.ToString();
	}

	public CellRange2(CellBounds bounds)
	{
		FirstRow = bounds.Left;
		FirstColumn = bounds.Top;
		LastRow = bounds.Right;
		LastColumn = bounds.Bottom;
	}

	public CellRange2(int rowIndex, int columnIndex)
	{
		FirstRow = rowIndex;
		FirstColumn = columnIndex;
		// A single-cell range sets both end coordinates to zero rather than copying the start
		// cell.
		LastRow = LastColumn = 0;
	}

	public CellRange2(int rowIndex, int columnIndex, int lastRow, int lastColumn)
	{
		FirstRow = rowIndex;
		FirstColumn = columnIndex;
		LastRow = lastRow;
		LastColumn = lastColumn;
	}

	public int CompareTo(object obj)
	{
		// A non-CellRange2 argument makes this unboxing cast throw.
		CellRange2 other = (CellRange2)obj;
		// Ordering is by FirstRow, then FirstColumn; end coordinates are ignored, so (2,3)-(5,5)
		// and (2,3)-(9,9) compare equal.
		if (FirstRow > other.FirstRow)
		{
			return 1;
		}
		if (FirstRow < other.FirstRow)
		{
			return -1;
		}
		if (FirstColumn > other.FirstColumn)
		{
			return 1;
		}
		if (FirstColumn < other.FirstColumn)
		{
			return -1;
		}
		return 0;
	}

	// Fields
	public int FirstColumn;
	public int FirstRow;
	public int LastColumn;
	public int LastRow;
}
