/*
 * Keeps a flat list of inclusive index ranges, each with a nesting level, a collapsed flag and
 * start and end offsets, and keeps their nesting consistent. InsertSpan places a new range against
 * the existing spans from the deepest level up to level 0, then merges overlaps within each level
 * and sorts the list. RebuildRange, RemoveLevel and TrimTo first edit the ranges, then clear the
 * list and reinsert every piece through InsertSpan, so levels are recomputed instead of kept. A
 * span's parent is found by level: the first span one level shallower whose range encloses it.
 * ApplyEdit and SetSpanBounds write offsets and pending flags onto spans relative to an edited or
 * visible index window.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class SpanCollection
{
	/// <summary>
	/// The spans held by this collection.
	/// </summary>
	private ArrayList spans;

	/// <summary>
	/// The worksheet that owns these spans.
	/// </summary>
	internal Worksheet2 Owner;

	public SpanCollection(Worksheet2 owner)
	{
		this.Owner = owner;
		this.spans = new ArrayList();
	}

	/// <summary>
	/// Gets the list of spans.
	/// </summary>
	public ArrayList Rows
	{
		// The live list is returned, so spans added or changed through it skip the nesting,
		// merging and sorting that InsertSpan applies.
		get
		{
			return this.spans;
		}
	}

	public RankedItem this[int index]
	{
		get
		{
			// Out-of-range indexes yield null instead of throwing, e.g. index 5 on three spans;
			// the loops in this class stay below Count and so always get a span.
			return (this.spans.Count > index && index >= 0) ? (RankedItem) this.spans[index] : null;
		}
	}

	/// <summary>
	/// Gets the deepest level used by any span, or -1 when there are none.
	/// </summary>
	internal int Height
	{
		get
		{
			// Recomputed by scanning every span on each read.
			return this.GetMaxLevel();
		}
	}

	/// <summary>
	/// Returns false when any span covering the index is collapsed.
	/// </summary>
	internal bool ContainsOffset(int index)
	{
		// Spans of every level are checked, so a collapsed span at any depth that covers the index
		// makes the result false.
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			if (item.Start > index || item.End < index)
			{
				continue;
			}

			if (item.Collapsed)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Expands every span that covers the index.
	/// </summary>
	internal void ClearFlag(int index)
	{
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			if (item.Start > index || item.End < index)
			{
				continue;
			}

			if (item.Collapsed)
			{
				item.Collapsed = false;
			}
		}
	}

	internal void SetSpanBounds(int index, int offset, int size)
	{
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			// StartOffset is set only on a span beginning exactly at index, while EndOffset is set
			// on every span ending at or after index; with calls in ascending index order, the
			// last call with index <= End wins, so a span ending at 7 keeps offset + size from
			// index 7.
			if (item.Start == index)
			{
				item.StartOffset = offset;
			}

			if (item.End >= index)
			{
				item.EndOffset = offset + size;
			}
		}
	}

	internal void ApplyEdit(bool partial, int firstIndex, int changedIndex, int lastIndex, int changedOffset, int firstVisible, int lastVisible, int startOffset, int endOffset)
	{
		if (partial)
		{
			for (int i = 0; i < this.spans.Count; i++)
			{
				RankedItem item = this[i];
				item.StartPending = true;
				item.EndPending = true;
				bool hidden = false;
				RankedItem parent = this.FindParent(item);
				// Each step moves one level up, so the walk stops at the first collapsed ancestor
				// or when FindParent finds no shallower enclosing span.
				while (parent != null)
				{
					if (parent.Collapsed)
					{
						hidden = true;
						break;
					}

					parent = this.FindParent(parent);
				}

				// Spans under a collapsed ancestor are no longer pending at either end.
				if (hidden)
				{
					item.EndPending = false;
					item.StartPending = false;
				}

				if (item.Start <= changedIndex)
				{
					// A span that contains the changed index and ends before the visible window
					// takes the changed offset as its end.
					if (item.End > changedIndex && item.End < firstVisible)
					{
						item.EndOffset = changedOffset;
						item.EndPending = false;
					}
				}
				else if (item.Start < firstVisible)
				{
					// A span that starts between the changed index and the window takes
					// startOffset if it reaches the window; if it ends before the window, both
					// offsets are zeroed.
					if (item.End >= firstVisible)
					{
						item.StartOffset = startOffset;
						item.StartPending = false;
					}
					else
					{
						item.StartOffset = 0;
						item.StartPending = false;
						item.EndOffset = 0;
						item.EndPending = false;
					}
				}
			}

			return;
		}

		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			item.StartPending = true;
			item.EndPending = true;
			bool hidden = false;
			RankedItem parent = this.FindParent(item);
			while (parent != null)
			{
				if (parent.Collapsed)
				{
					hidden = true;
					break;
				}

				parent = this.FindParent(parent);
			}

			if (hidden)
			{
				item.EndPending = false;
				item.StartPending = false;
			}

			if (item.Start < firstVisible)
			{
				item.StartOffset = startOffset;
				item.StartPending = false;
			}

			if (item.End > lastVisible)
			{
				item.EndOffset = endOffset;
				item.EndPending = false;
			}

			// These checks follow the earlier ones so they override them: a span 2..4 with
			// firstVisible 10 first gets startOffset, then ends with both offsets at zero.
			if (item.End < firstVisible)
			{
				item.StartOffset = 0;
				item.StartPending = false;
				item.EndOffset = 0;
				item.EndPending = false;
			}

			if (item.Start > lastVisible)
			{
				item.StartOffset = 0;
				item.StartPending = false;
				item.EndOffset = 0;
				item.EndPending = false;
			}
		}
	}

	private void SortItems()
	{
		this.spans.Sort((IComparer) new ItemComparer());
	}

	private int GetMaxLevel()
	{
		// Starting at -1 means an empty collection reports -1, which InsertSpan treats as having
		// no spans.
		int maxLevel = -1;
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			if (item.Level > maxLevel)
			{
				maxLevel = item.Level;
			}
		}

		return maxLevel;
	}

	private ArrayList GetLevelItems(int level)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			if (item.Level == level)
			{
				result.Add(item);
			}
		}

		return result;
	}

	/// <summary>
	/// Finds the span one level up that encloses the given span.
	/// </summary>
	private RankedItem FindParent(RankedItem child)
	{
		// Only spans exactly one level shallower are candidates, enclosure is inclusive at both
		// ends, and the first match in list order is returned.
		ArrayList candidates = this.GetLevelItems(child.Level - 1);
		for (int i = 0; i < candidates.Count; i++)
		{
			RankedItem candidate = (RankedItem) candidates[i];
			if (candidate.Start > child.Start || candidate.End < child.End)
			{
				continue;
			}

			if ((object) candidate == (object) child)
			{
				continue;
			}

			return candidate;
		}

		return null;
	}

	/// <summary>
	/// Moves a span and every span nested inside it one level deeper.
	/// </summary>
	private void DemoteLevel(RankedItem item)
	{
		// Children are gathered before the level is raised; afterwards this lookup would search
		// two levels below the span's old level. Recursion moves the whole subtree down, so levels
		// 0, 1, 2 become 1, 2, 3.
		ArrayList children = this.GetLevelItems(item.Level + 1);
		item.Level++;
		for (int i = 0; i < children.Count; i++)
		{
			RankedItem child = (RankedItem) children[i];
			if (child.Start < item.Start || child.End > item.End)
			{
				continue;
			}

			this.DemoteLevel(child);
		}
	}

	/// <summary>
	/// Merges overlapping spans that share a level.
	/// </summary>
	private void MergeOverlapping()
	{
		int maxLevel = this.GetMaxLevel();
		for (int level = 0; level <= maxLevel; level++)
		{
			ArrayList levelItems = this.GetLevelItems(level);
			bool[] merged = new bool[levelItems.Count];
			for (int i = 0; i < levelItems.Count - 1; i++)
			{
				for (int j = 1; j < levelItems.Count; j++)
				{
					if (merged[i] || merged[j] || i == j)
					{
						continue;
					}

					RankedItem first = (RankedItem) levelItems[i];
					RankedItem second = (RankedItem) levelItems[j];
					// Spans count as overlapping only if they share an index: 1..3 and 4..6 stay
					// apart, while 2..5 and 4..9 become 2..9 in the first span.
					if (first.Start > second.End || second.Start > first.End)
					{
						continue;
					}

					if (first.Start > second.Start)
					{
						first.Start = second.Start;
					}

					if (first.End < second.End)
					{
						first.End = second.End;
					}

					merged[j] = true;
				}
			}

			// Absorbed spans are removed after the scan so the merged flags still line up with the
			// positions in levelItems.
			for (int k = levelItems.Count - 1; k >= 0; k--)
			{
				if (merged[k])
				{
					this.spans.Remove(levelItems[k]);
				}
			}
		}
	}

	public void AddSpan(int start, int end, int level, bool collapsed)
	{
		this.spans.Add(new RankedItem(start, end, level, collapsed));
	}

	/// <summary>
	/// Inserts a span, nesting it among the existing spans, then merges and sorts the collection.
	/// </summary>
	public void InsertSpan(int start, int end, bool collapsed)
	{
		int level = this.GetMaxLevel();
		if (level < 0)
		{
			// With no spans, the new range becomes a top-level span.
			this.spans.Add(new RankedItem(start, end, 0, collapsed));
			return;
		}

		bool searching = true;
		do
		{
			ArrayList levelItems = this.GetLevelItems(level);
			for (int i = 0; i < levelItems.Count; i++)
			{
				RankedItem item = (RankedItem) levelItems[i];
				RankedItem parent = this.FindParent(item);
				bool isLast = i == levelItems.Count - 1;

				// The new range encloses an existing span, so it takes that span's level and
				// pushes the span's subtree one level down; the search stops once the enclosing
				// parent has exactly the new bounds.
				if (item.Start >= start && item.End <= end)
				{
					if (parent == null)
					{
						this.spans.Add(new RankedItem(start, end, item.Level, collapsed));
						this.DemoteLevel(item);
					}
					else if (parent.Start == start && parent.End == end)
					{
						this.spans.Add(new RankedItem(start, end, item.Level, collapsed));
						this.DemoteLevel(item);
						searching = false;
						break;
					}
					else if (parent.Start <= start && parent.End >= end)
					{
						this.spans.Add(new RankedItem(start, end, item.Level, collapsed));
						this.DemoteLevel(item);
					}
					else
					{
						item.Level++;
					}
				}
				else if (item.Start <= start && item.End >= end)
				{
					// An existing span encloses the new range, so the new range nests one level
					// deeper and the search stops.
					this.spans.Add(new RankedItem(start, end, item.Level + 1, collapsed));
					searching = false;
					break;
				}
				else if (item.Start > end + 1)
				{
					if (parent == null && isLast)
					{
						this.spans.Add(new RankedItem(start, end, item.Level, collapsed));
						searching = false;
						break;
					}
				}
				else if (item.Start > start && item.Start <= end && item.End >= end)
				{
					// Right-side overlap: the shared part nests one level deeper and the span
					// grows left, held to its parent's start. With parent 0..20, span 8..15 and
					// new 5..10, 8..10 is added and the span becomes 5..15.
					this.spans.Add(new RankedItem(item.Start, end, item.Level + 1, collapsed));
					item.Start = parent == null ? start : (start <= parent.Start ? parent.Start : start);
				}
				else if (item.Start == end + 1)
				{
					item.Start = parent == null ? start : (start <= parent.Start ? parent.Start : start);
				}
				else if (item.End < start - 1)
				{
					if (parent == null && isLast)
					{
						this.spans.Add(new RankedItem(start, end, item.Level, collapsed));
						searching = false;
						break;
					}
				}
				else if (item.End < end && item.Start < start && item.End >= start)
				{
					// Left-side overlap mirrors the case above: span 2..6 with new 5..9 adds 5..6
					// deeper and extends the span's end to 9, held to its parent's end.
					this.spans.Add(new RankedItem(start, item.End, item.Level + 1, collapsed));
					item.End = parent == null ? end : (end <= parent.End ? end : parent.End);
				}
				else if (item.End == start - 1)
				{
					item.End = parent == null ? end : (end <= parent.End ? end : parent.End);
				}
			}

			level--;
		}
		while (level >= 0 && searching);

		// Merging runs after all levels are processed because extending spans can make them
		// overlap others on the same level.
		this.MergeOverlapping();
		this.SortItems();
	}

	/// <summary>
	/// Cuts the given range out of every span and rebuilds the collection from the remaining pieces.
	/// </summary>
	public void RebuildRange(int start, int end)
	{
		ArrayList remaining = new ArrayList();
		// remaining starts as the single cut range and is shrunk or split as each span is compared
		// with it.
		remaining.Add(new RankedItem(start, end, 0, false));
		ArrayList kept = new ArrayList();
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			this.SplitAgainst(item, kept, remaining);
		}

		this.spans.RemoveRange(0, this.spans.Count);
		for (int i = 0; i < kept.Count; i++)
		{
			RankedItem piece = (RankedItem) kept[i];
			this.InsertSpan(piece.Start, piece.End, piece.Collapsed);
		}
	}

	private void SplitAgainst(RankedItem item, ArrayList result, ArrayList remaining)
	{
		// When no part of the cut range is left, later spans are copied whole.
		if (remaining.Count == 0)
		{
			result.Add(item.Clone());
			return;
		}

		bool isOutside = false;
		for (int i = remaining.Count - 1; i >= 0; i--)
		{
			RankedItem range = (RankedItem) remaining[i];
			int rangeStart = range.Start;
			int rangeEnd = range.End;

			// A span strictly inside a piece is dropped and splits it: piece 0..10 with span 3..5
			// leaves pieces 0..2 and 6..10.
			if (item.Start > rangeStart && item.End < rangeEnd)
			{
				RankedItem before = new RankedItem(rangeStart, item.Start - 1, 0, false);
				RankedItem after = new RankedItem(item.End + 1, rangeEnd, 0, false);
				remaining.Remove(range);
				remaining.Add(before);
				remaining.Add(after);
				isOutside = false;
			}
			else if (item.Start > rangeEnd || item.End < rangeStart)
			{
				isOutside = true;
			}
			else if (item.Start >= rangeStart && item.Start <= rangeEnd && item.End > rangeEnd)
			{
				// Piece 0..10 with span 8..14 becomes 0..7, and the span's part 11..14 is kept.
				range.End = item.Start - 1;
				RankedItem tail = item.Clone();
				tail.Start = rangeEnd + 1;
				result.Add(tail);
				isOutside = false;
			}
			else if (item.Start < rangeStart && item.End >= rangeStart && item.End <= rangeEnd)
			{
				// Piece 5..10 with span 2..7 becomes 8..10, and the span's part 2..4 is kept.
				range.Start = item.End + 1;
				RankedItem head = item.Clone();
				head.End = rangeStart - 1;
				result.Add(head);
				isOutside = false;
			}
			else if (item.Start <= rangeStart && item.End >= rangeEnd)
			{
				isOutside = false;
				remaining.Remove(range);
				if (item.Start != rangeStart)
				{
					RankedItem head = item.Clone();
					head.End = rangeStart - 1;
					result.Add(head);
				}

				if (item.End != rangeEnd)
				{
					RankedItem tail = item.Clone();
					tail.Start = rangeEnd + 1;
					result.Add(tail);
				}
			}
		}

		// The whole span is copied when the last comparison in the loop found it outside a piece.
		if (isOutside)
		{
			result.Add(item.Clone());
		}
	}

	/// <summary>
	/// Shifts the spans after an index has been inserted.
	/// </summary>
	public void ExtendEnd(int index)
	{
		for (int i = 0; i < this.spans.Count; i++)
		{
			RankedItem item = this[i];
			if (index < item.Start)
			{
				// Inserting at 4 moves 5..8 to 6..9, grows 2..4 and 4..6 to 2..5 and 4..7, and
				// leaves 1..3 unchanged.
				item.Start++;
				item.End++;
			}
			else if (item.End >= index)
			{
				item.End++;
			}
		}
	}

	/// <summary>
	/// Shifts the spans after an index has been removed and rebuilds the collection.
	/// </summary>
	public void RemoveLevel(int index)
	{
		// Walking backwards lets spans be removed without skipping the next one. Removing 4 drops
		// 4..4, moves 6..9 to 5..8 and shrinks 2..6 to 2..5.
		for (int i = this.spans.Count - 1; i >= 0; i--)
		{
			RankedItem item = this[i];
			if (index == item.Start && index == item.End)
			{
				this.spans.Remove(item);
			}
			else if (index < item.Start)
			{
				item.Start--;
				item.End--;
			}
			else if (item.End >= index)
			{
				item.End--;
			}
		}

		// The list is copied and cleared because InsertSpan reads the current spans; reinserting
		// recomputes levels and merges spans the shift made overlap.
		ArrayList copy = new ArrayList((ICollection) this.spans);
		this.spans.RemoveRange(0, this.spans.Count);
		for (int i = 0; i < copy.Count; i++)
		{
			RankedItem item = (RankedItem) copy[i];
			this.InsertSpan(item.Start, item.End, item.Collapsed);
		}
	}

	/// <summary>
	/// Drops or cuts back every span beyond the given count and rebuilds the collection.
	/// </summary>
	public void TrimTo(int count)
	{
		// A count of zero removes every span.
		if (count == 0)
		{
			this.spans.RemoveRange(0, this.spans.Count);
			return;
		}

		int last = count - 1;
		for (int i = this.spans.Count - 1; i >= 0; i--)
		{
			RankedItem item = this[i];
			// With count 10, span 12..15 is removed and span 8..14 is cut back to 8..9.
			if (item.Start > last)
			{
				this.spans.Remove(item);
			}
			else if (item.End >= last)
			{
				item.End = last;
			}
		}

		ArrayList copy = new ArrayList((ICollection) this.spans);
		this.spans.RemoveRange(0, this.spans.Count);
		for (int i = 0; i < copy.Count; i++)
		{
			RankedItem item = (RankedItem) copy[i];
			this.InsertSpan(item.Start, item.End, item.Collapsed);
		}
	}
}
