/*
 * Looks up and iterates the evaluated cells of a CellRow lying between startRow and endRow,
 * reporting each by its offset from startRow. The constructor narrows the row once to the index
 * window firstIndex..lastIndex with akdi searches, trims cells without an AttachedTag from both
 * ends, and caches the end offsets. Seek, Reset and MoveNext share position, currentCell and
 * currentValue, so Current and CurrentOffset show only the last successful move; cells whose
 * ApplyVisitor result is null are skipped.
 */
using Spire.License;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;

internal class SpanCursor : RangeBase
{
	private readonly int startRow;

	private readonly int endRow;

	private readonly int firstIndex;

	private readonly int lastIndex;

	private readonly int lowOffset;

	private readonly int highOffset;

	private readonly CellRow cells;

	private readonly ParseContext2 parseContext;

	private int position;

	private Cell4 currentCell;

	private IWorkbookNode currentValue;

	public SpanCursor(ParseContext2 context, CellRow row, int start, int end)
	{
		parseContext = context;
		cells = row;
		startRow = start;
		endRow = end;
		int first = 0;
		int last = -1;
		int count = row == null ? 0 : cells.akdf();
		if (count > 0)
		{
			// A negative result is treated as an encoded insertion point; -1 means nothing at or
			// before endRow, leaving the window empty. Otherwise -r-2 picks the entry before it,
			// so -4 gives last = 2.
			last = cells.akdi(endRow, 0, count - 1);
			if (last != -1)
			{
				if (last < 0)
				{
					last = -last - 2;
				}
				// For the start, -r-1 picks the first entry at or after startRow instead.
				first = cells.akdi(startRow, 0, last);
				if (first < 0)
				{
					first = -first - 1;
				}
				// Trimming only looks at AttachedTag; cells inside the window with no tag stay and
				// are checked later by MoveNext.
				while (last >= first && cells.akdj(last).AttachedTag == null)
				{
					last--;
				}
				while (first < last && cells.akdj(first).AttachedTag == null)
				{
					first++;
				}
			}
		}
		firstIndex = first;
		lastIndex = last;
		if (firstIndex <= lastIndex)
		{
			lowOffset = cells.akdj(firstIndex).ube() - startRow;
			if (firstIndex >= lastIndex)
			{
				highOffset = lowOffset;
			}
			else
			{
				highOffset = cells.akdj(lastIndex).ube() - startRow;
			}
		}
		else
		{
			// An empty window is marked by -1 offsets, which LowSign and HighSign report as -1.
			highOffset = -1;
			lowOffset = -1;
		}
	}

	[SpecialName]
	public int Width()
	{
		return 1;
	}

	[SpecialName]
	public int Count()
	{
		return endRow - startRow + 1;
	}

	[SpecialName]
	public int Size()
	{
		return Count();
	}

	[SpecialName]
	public bool IsEmpty()
	{
		return startRow == endRow;
	}

	public IWorkbookNode Slice(int index, int offset)
	{
		if (lastIndex < firstIndex)
		{
			return null;
		}
		if (startRow == endRow)
		{
			// With a single-row span every lookup goes to startRow whatever offset was asked.
			offset = 0;
		}
		int found = cells.akdi(offset + startRow, firstIndex, lastIndex);
		if (found < 0)
		{
			return null;
		}
		return FormulaEvaluator7.ApplyVisitor(cells.akdj(found), parseContext);
	}

	[SpecialName]
	public TokenKind3 Kind()
	{
		return TokenKind3.Range;
	}

	public void Reset()
	{
		position = firstIndex - 1;
	}

	public bool Seek(int index, int offset)
	{
		if (lastIndex < firstIndex)
		{
			return false;
		}
		// Offsets at or below the first cell start at the beginning; position is set one before
		// the target so MoveNext lands on it.
		if (offset <= lowOffset)
		{
			position = firstIndex - 1;
			return MoveNext();
		}
		if (offset > highOffset)
		{
			return false;
		}
		if (offset == highOffset)
		{
			position = lastIndex - 1;
			return MoveNext();
		}
		position = cells.akdi(offset + startRow, firstIndex, lastIndex);
		if (position >= 0)
		{
			position--;
		}
		else
		{
			// On a miss -r-2 is the entry before the insertion point, so MoveNext moves to the
			// first cell past offset; -5 gives position 3, then 4.
			position = -position - 2;
		}
		return MoveNext();
	}

	public bool MoveNext()
	{
		// Reset leaves position before firstIndex, so MoveNext must be called before Current is
		// read.
		position++;
		while (position <= lastIndex)
		{
			if (LoadCurrent())
			{
				return true;
			}
			position++;
		}
		return false;
	}

	private bool LoadCurrent()
	{
		currentCell = cells.akdj(position);
		currentValue = FormulaEvaluator7.ApplyVisitor(currentCell, parseContext);
		return currentValue != null;
	}

	[SpecialName]
	public IWorkbookNode Current()
	{
		return currentValue;
	}

	[SpecialName]
	public int BaseIndex()
	{
		return 0;
	}

	[SpecialName]
	public int CurrentOffset()
	{
		return currentCell.ube() - startRow;
	}

	public RangeBase WithOffset(int offset)
	{
		return this;
	}

	public RangeBase Find(int offset)
	{
		if (offset < lowOffset || offset > highOffset)
		{
			// Out-of-window offsets and misses return a wrapper holding null rather than null
			// itself.
			return new ElementWrapper((IWorkbookNode)null);
		}
		int found = cells.akdi(offset + startRow, firstIndex, lastIndex);
		if (found < 0)
		{
			return new ElementWrapper((IWorkbookNode)null);
		}
		return new ElementWrapper(FormulaEvaluator7.ApplyVisitor(cells.akdj(found), parseContext));
	}

	[SpecialName]
	public int LowSign()
	{
		if (lowOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	[SpecialName]
	public int HighSign()
	{
		if (highOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	[SpecialName]
	public int LowestOffset()
	{
		return lowOffset;
	}

	[SpecialName]
	public int HighestOffset()
	{
		return highOffset;
	}
}
