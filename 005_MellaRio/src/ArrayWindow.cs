/*
 * Presents a one-dimensional array of spr453 items as a grid region that is length cells along one
 * axis and span cells across it. The items sit on the single cross-axis line fixedIndex, at the
 * coordinate given by array index plus offset. The constructor trims the usable range to the first
 * and last non-null items inside the window, and lookups, iteration and slices stay within that
 * range. Iteration uses a cursor: call Reset or Seek, then MoveNext, and read Current, Begin and
 * End.
 */
using System;

internal class ArrayWindow : spr2669
{
	private static readonly spr453[] emptyItems;

	private readonly spr453[] items;

	private readonly spr2593 kind;

	private readonly bool horizontal;

	private readonly int offset;

	private readonly int fixedIndex;

	private readonly int span;

	private readonly int length;

	private readonly int firstSlot;

	private readonly int lastSlot;

	private int cursor = -1;

	public ArrayWindow(spr453[] items)
		: this(items, bHorizontal: false, 0, items.Length, 0, 1, spr2593.Array)
	{
	}

	public ArrayWindow(spr453[] items, bool bHorizontal, int offset, int length, int fixedIndex, int span, spr2593 kind)
	{
		if (items == null)
		{
			items = emptyItems;
		}
		this.items = items;
		this.kind = kind;
		horizontal = bHorizontal;
		this.offset = offset;
		this.length = length;
		this.fixedIndex = fixedIndex;
		this.span = span;
		// This clips the scan to both the window and the array. For example, with length 4 and
		// offset -2, coordinates 0..3 map to indices 2..5, so i runs from 2 up to min(6,
		// items.Length).
		int end = Math.Min(length - offset, items.Length);
		int first = -1;
		int last = -1;
		for (int i = Math.Max(0, -offset); i < end; i++)
		{
			if (items[i] != null)
			{
				first = i;
				break;
			}
		}
		if (first >= 0)
		{
			last = first;
			for (int i = end - 1; i > first; i--)
			{
				if (items[i] != null)
				{
					last = i;
					break;
				}
			}
		}
		// If there is no non-null item, firstSlot is set one past lastSlot. Range checks then
		// fail, MoveNext stops at once, and a horizontal window's LastIndex and HeadIndex report
		// -1 and 0.
		if (last < 0)
		{
			lastSlot = -offset - 1;
			firstSlot = -offset;
		}
		else
		{
			lastSlot = last;
			firstSlot = first;
		}
	}

	public int Width()
	{
		if (horizontal)
		{
			return length;
		}
		return span;
	}

	public int Extent()
	{
		if (horizontal)
		{
			return span;
		}
		return length;
	}

	public int Volume()
	{
		return length * span;
	}

	/// <summary>
	/// True only for a single cell, meaning both length and span are below 2.
	/// </summary>
	public bool IsVector()
	{
		if (length >= 2)
		{
			return false;
		}
		return span < 2;
	}

	public spr2593 Kind()
	{
		return kind;
	}

	public spr453 GetAt(int x, int y)
	{
		// A length of 1 forces the axis coordinate to 0, so any value on that axis matches. A span
		// of 1 skips the cross-coordinate check.
		if (horizontal)
		{
			if (length == 1)
			{
				x = 0;
			}
			x -= offset;
			if (x < firstSlot || x > lastSlot)
			{
				return null;
			}
			if (span != 1 && y != fixedIndex)
			{
				return null;
			}
			return items[x];
		}
		if (length == 1)
		{
			y = 0;
		}
		y -= offset;
		if (y < firstSlot || y > lastSlot)
		{
			return null;
		}
		if (span != 1 && x != fixedIndex)
		{
			return null;
		}
		return items[y];
	}

	public void Reset()
	{
		cursor = firstSlot - 1;
	}

	/// <summary>
	/// Places the cursor so that MoveNext lands on the first item at or after (x, y), ordered by x
	/// and then y. For example, a horizontal window with offset 0 and fixedIndex 3 skips the item
	/// at x 5 on Seek(5, 4), because its y of 3 comes before 4.
	/// </summary>
	public bool Seek(int x, int y)
	{
		if (horizontal)
		{
			cursor = Math.Max(x - offset, firstSlot);
			if (y <= fixedIndex)
			{
				cursor--;
			}
		}
		else if (x < fixedIndex)
		{
			cursor = firstSlot - 1;
		}
		else if (x <= fixedIndex)
		{
			cursor = Math.Max(y - offset, firstSlot) - 1;
		}
		else
		{
			cursor = lastSlot;
		}
		return MoveNext();
	}

	public bool MoveNext()
	{
		cursor++;
		while (cursor <= lastSlot)
		{
			if (items[cursor] != null)
			{
				return true;
			}
			cursor++;
		}
		return false;
	}

	/// <summary>
	/// Meaningful only after MoveNext has returned true.
	/// </summary>
	public spr453 Current()
	{
		return items[cursor];
	}

	/// <summary>
	/// Begin gives x and End gives y of the current item; the cursor supplies whichever axis the
	/// window runs along.
	/// </summary>
	public int Begin()
	{
		if (horizontal)
		{
			return cursor + offset;
		}
		return fixedIndex;
	}

	public int End()
	{
		if (horizontal)
		{
			return fixedIndex;
		}
		return cursor + offset;
	}

	/// <summary>
	/// Cuts out column x. A horizontal window yields the item at x, either as a span-long vertical
	/// window holding it at row fixedIndex or, when span is 1, as a spr1110. A vertical window is
	/// returned whole if x is its line, and otherwise becomes an empty window of the same length.
	/// </summary>
	public spr2669 Slice(int index)
	{
		if (horizontal)
		{
			index -= offset;
			if (span > 1)
			{
				spr453[] sliceItems = emptyItems;
				if (index >= firstSlot && index <= lastSlot && items[index] != null)
				{
					sliceItems = new spr453[] { items[index] };
				}
				return new ArrayWindow(sliceItems, bHorizontal: false, fixedIndex, span, 0, 1, kind);
			}
			spr453 item = null;
			if (index >= firstSlot && index <= lastSlot)
			{
				item = items[index];
			}
			return new spr1110(item, kind);
		}
		if (index == fixedIndex || span == 1)
		{
			return this;
		}
		return new ArrayWindow(emptyItems, bHorizontal: false, 0, length, 0, 1, kind);
	}

	/// <summary>
	/// Mirrors Slice for row y, with the horizontal and vertical cases swapped.
	/// </summary>
	public spr2669 SliceReversed(int index)
	{
		if (horizontal)
		{
			if (index == fixedIndex || span == 1)
			{
				return this;
			}
			return new ArrayWindow(emptyItems, bHorizontal: true, 0, length, 0, 1, kind);
		}
		index -= offset;
		if (span > 1)
		{
			spr453[] sliceItems = emptyItems;
			if (index >= firstSlot && index <= lastSlot && items[index] != null)
			{
				sliceItems = new spr453[] { items[index] };
			}
			return new ArrayWindow(sliceItems, bHorizontal: true, fixedIndex, span, 0, 1, kind);
		}
		spr453 item = null;
		if (index >= firstSlot && index <= lastSlot)
		{
			item = items[index];
		}
		return new spr1110(item, kind);
	}

	/// <summary>
	/// For horizontal windows, LastIndex and HeadIndex give the occupied x bounds; for vertical
	/// windows, TailIndex and FirstIndex give the y bounds. The other axis reports 0.
	/// </summary>
	public int LastIndex()
	{
		if (horizontal)
		{
			return lastSlot + offset;
		}
		return 0;
	}

	public int HeadIndex()
	{
		if (horizontal)
		{
			return firstSlot + offset;
		}
		return 0;
	}

	public int TailIndex()
	{
		if (horizontal)
		{
			return 0;
		}
		return lastSlot + offset;
	}

	public int FirstIndex()
	{
		if (horizontal)
		{
			return 0;
		}
		return firstSlot + offset;
	}

	static ArrayWindow()
	{
		emptyItems = new spr453[0];
	}
}
