/*
 * Keeps a list of GridHost entries for a Worksheet2. Each entry has the bounds abp and ᜁ and a
 * nesting number ᜂ. InsertSpan gives a new range its ᜂ by comparing it with the entries already
 * present, then merges same-ᜂ overlaps and sorts. FillRange, DeleteRange and TruncateAt change
 * bounds, empty the list and re-insert every entry through InsertSpan, so ᜂ is worked out again.
 * ApplyStyle uses FindParent chains and an index window to set ᜄ, ᜅ, ᜆ and ᜇ.
 */
using System;
using System.Collections;

internal class SpanList
{
	/// <summary>
	/// Holds only GridHost objects, because the indexer and the loops cast without a check. Entries
	/// hands out this same list.
	/// </summary>
	private ArrayList spans;

	internal Worksheet2 Owner;

	public SpanList(Worksheet2 owner)
	{
		Owner = owner;
		spans = new ArrayList();
	}

	public ArrayList Entries
	{
		get
		{
			return spans;
		}
	}

	/// <summary>
	/// An out-of-range index returns null instead of throwing.
	/// </summary>
	public GridHost this[int index]
	{
		get
		{
			if (index < 0 || index >= spans.Count)
			{
				return null;
			}
			return (GridHost)spans[index];
		}
	}

	/// <summary>
	/// Scans the whole list on each read and gives -1 when the list is empty.
	/// </summary>
	internal int MaxLevel
	{
		get
		{
			return ComputeMaxLevel();
		}
	}

	/// <summary>
	/// Returns false at the first entry with ᜃ set whose abp and ᜁ enclose index. Otherwise it
	/// returns true, and an empty list also gives true.
	/// </summary>
	internal bool ContainsIndex(int index)
	{
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (span.abp <= index && span.ᜁ >= index && span.ᜃ)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Clears ᜃ on every enclosing entry, including nested ones, not only the innermost.
	/// </summary>
	internal void ClearMarks(int index)
	{
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (span.abp <= index && span.ᜁ >= index && span.ᜃ)
			{
				span.ᜃ = false;
			}
		}
	}

	/// <summary>
	/// The two tests are independent. For example, with index 5, position 100 and size 20, each
	/// entry whose ᜁ is 5 or more gets ᜅ = 120.
	/// </summary>
	internal void SetSpan(int index, int position, int size)
	{
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (span.abp == index)
			{
				span.ᜄ = position;
			}
			if (span.ᜁ >= index)
			{
				span.ᜅ = position + size;
			}
		}
	}

	internal void ApplyStyle(bool split, int splitStart, int splitEnd, int splitStartPosition, int splitEndPosition, int firstIndex, int lastIndex, int startPosition, int endPosition)
	{
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			span.ᜆ = true;
			span.ᜇ = true;
			bool hidden = false;
			// Walks up one ᜂ at a time and stops at the first ancestor with ᜃ set, or when
			// FindParent returns null.
			GridHost parent = FindParent(span);
			while (parent != null)
			{
				if (parent.ᜃ)
				{
					hidden = true;
					break;
				}
				parent = FindParent(parent);
			}
			if (hidden)
			{
				span.ᜇ = false;
				span.ᜆ = false;
			}
			// With split, only entries past splitEnd that lie before or across firstIndex are
			// adjusted, using startPosition and splitEndPosition.
			if (split)
			{
				if (span.abp > splitEnd)
				{
					if (span.abp < firstIndex)
					{
						if (span.ᜁ >= firstIndex)
						{
							span.ᜄ = startPosition;
							span.ᜆ = false;
						}
						else
						{
							span.ᜄ = 0;
							span.ᜆ = false;
							span.ᜅ = 0;
							span.ᜇ = false;
						}
					}
				}
				else if (span.ᜁ > splitEnd && span.ᜁ < firstIndex)
				{
					span.ᜅ = splitEndPosition;
					span.ᜇ = false;
				}
			}
			else
			{
				// The four checks run in order, so a later one can overwrite an earlier one. An
				// entry wholly before firstIndex first gets ᜄ = startPosition and is then zeroed.
				if (span.abp < firstIndex)
				{
					span.ᜄ = startPosition;
					span.ᜆ = false;
				}
				if (span.ᜁ > lastIndex)
				{
					span.ᜅ = endPosition;
					span.ᜇ = false;
				}
				if (span.ᜁ < firstIndex)
				{
					span.ᜄ = 0;
					span.ᜆ = false;
					span.ᜅ = 0;
					span.ᜇ = false;
				}
				if (span.abp > lastIndex)
				{
					span.ᜄ = 0;
					span.ᜆ = false;
					span.ᜅ = 0;
					span.ᜇ = false;
				}
			}
		}
	}

	private void SortSpans()
	{
		spans.Sort(new ObjectPositionComparer());
	}

	/// <summary>
	/// A result of -1 lets InsertSpan detect an empty list.
	/// </summary>
	private int ComputeMaxLevel()
	{
		int maxLevel = -1;
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (span.ᜂ > maxLevel)
			{
				maxLevel = span.ᜂ;
			}
		}
		return maxLevel;
	}

	/// <summary>
	/// Builds a new list on each call, so callers can change ᜂ on its members without changing
	/// which members they loop over.
	/// </summary>
	private ArrayList GetByLevel(int level)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (span.ᜂ == level)
			{
				result.Add(span);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first entry one ᜂ lower whose bounds enclose this span, so list order decides
	/// between several candidates.
	/// </summary>
	private GridHost FindParent(GridHost span)
	{
		ArrayList candidates = GetByLevel(span.ᜂ - 1);
		for (int i = 0; i < candidates.Count; i++)
		{
			GridHost candidate = (GridHost)candidates[i];
			if (candidate.abp <= span.abp && candidate.ᜁ >= span.ᜁ && candidate != span)
			{
				return candidate;
			}
		}
		return null;
	}

	/// <summary>
	/// Children are collected at the old ᜂ + 1 before the increment. Every enclosed child, and
	/// recursively its own children, moves one deeper.
	/// </summary>
	private void IncreaseLevel(GridHost span)
	{
		ArrayList children = GetByLevel(span.ᜂ + 1);
		span.ᜂ++;
		for (int i = 0; i < children.Count; i++)
		{
			GridHost child = (GridHost)children[i];
			if (child.abp >= span.abp && child.ᜁ <= span.ᜁ)
			{
				IncreaseLevel(child);
			}
		}
	}

	/// <summary>
	/// Entries with the same ᜂ that share at least one index are folded into the union of their
	/// bounds. For example, [2,5] and [4,9] become [2,9]. Ranges that only touch, such as [2,5] and
	/// [6,9], stay apart.
	/// </summary>
	private void MergeOverlapping()
	{
		int maxLevel = ComputeMaxLevel();
		for (int level = 0; level <= maxLevel; level++)
		{
			ArrayList sameLevel = GetByLevel(level);
			bool[] removed = new bool[sameLevel.Count];
			for (int i = 0; i < sameLevel.Count - 1; i++)
			{
				for (int j = 1; j < sameLevel.Count; j++)
				{
					if (removed[i] || removed[j] || i == j)
					{
						continue;
					}
					GridHost target = (GridHost)sameLevel[i];
					GridHost other = (GridHost)sameLevel[j];
					if (target.abp > other.ᜁ || other.abp > target.ᜁ)
					{
						continue;
					}
					if (target.abp > other.abp)
					{
						target.abp = other.abp;
					}
					if (target.ᜁ < other.ᜁ)
					{
						target.ᜁ = other.ᜁ;
					}
					removed[j] = true;
				}
			}
			// Removes entries by reference, going backward over the snapshot, so the order of
			// spans does not matter.
			for (int k = sameLevel.Count - 1; k >= 0; k--)
			{
				if (removed[k])
				{
					spans.Remove(sameLevel[k]);
				}
			}
		}
	}

	public void AddSpan(int start, int end, int level, bool collapsed)
	{
		GridHost span = new GridHost(start, end, level, collapsed);
		spans.Add(span);
	}

	/// <summary>
	/// Scans from the deepest ᜂ up to 0. Each existing entry may make the new range a sibling, push
	/// the entry deeper, or widen an entry that overlaps or is adjacent.
	/// </summary>
	public void InsertSpan(int start, int end, bool collapsed)
	{
		int level = ComputeMaxLevel();
		if (level < 0)
		{
			spans.Add(new GridHost(start, end, 0, collapsed));
			return;
		}
		bool searching = true;
		// searching turns false once placement is settled. Until then, later branches can add more
		// than one entry, and MergeOverlapping folds these together.
		for (; level >= 0 && searching; level--)
		{
			ArrayList sameLevel = GetByLevel(level);
			for (int i = 0; i < sameLevel.Count; i++)
			{
				GridHost span = (GridHost)sameLevel[i];
				GridHost parent = FindParent(span);
				// The existing entry lies inside the new range, so the new range takes its ᜂ and
				// the entry moves one deeper.
				if (span.abp >= start && span.ᜁ <= end)
				{
					if (parent == null)
					{
						spans.Add(new GridHost(start, end, span.ᜂ, collapsed));
						IncreaseLevel(span);
					}
					else if (parent.abp == start && parent.ᜁ == end)
					{
						spans.Add(new GridHost(start, end, span.ᜂ, collapsed));
						IncreaseLevel(span);
						searching = false;
						break;
					}
					else if (parent.abp <= start && parent.ᜁ >= end)
					{
						spans.Add(new GridHost(start, end, span.ᜂ, collapsed));
						IncreaseLevel(span);
					}
					else
					{
						span.ᜂ++;
					}
				}
				else if (span.abp <= start && span.ᜁ >= end)
				{
					spans.Add(new GridHost(start, end, span.ᜂ + 1, collapsed));
					searching = false;
					break;
				}
				else if (span.abp > end + 1)
				{
					if (parent == null && i == sameLevel.Count - 1)
					{
						spans.Add(new GridHost(start, end, span.ᜂ, collapsed));
						searching = false;
						break;
					}
				}
				else if (span.abp > start && span.abp <= end && span.ᜁ >= end)
				{
					spans.Add(new GridHost(span.abp, end, span.ᜂ + 1, collapsed));
					span.abp = (parent == null) ? start : Math.Max(start, parent.abp);
				}
				else if (span.abp == end + 1)
				{
					span.abp = (parent == null) ? start : Math.Max(start, parent.abp);
				}
				else if (span.ᜁ < start - 1)
				{
					if (parent == null && i == sameLevel.Count - 1)
					{
						spans.Add(new GridHost(start, end, span.ᜂ, collapsed));
						searching = false;
						break;
					}
				}
				else if (span.ᜁ < end && span.abp < start && span.ᜁ >= start)
				{
					spans.Add(new GridHost(start, span.ᜁ, span.ᜂ + 1, collapsed));
					span.ᜁ = (parent == null) ? end : Math.Min(end, parent.ᜁ);
				}
				else if (span.ᜁ == start - 1)
				{
					span.ᜁ = (parent == null) ? end : Math.Min(end, parent.ᜁ);
				}
			}
		}
		// Merging runs after all additions, and sorting with ObjectPositionComparer comes last.
		MergeOverlapping();
		SortSpans();
	}

	/// <summary>
	/// Cuts every entry against pending ranges that start as [start,end]. The pieces placed in
	/// result are then re-inserted into the emptied list.
	/// </summary>
	public void FillRange(int start, int end)
	{
		ArrayList pending = new ArrayList();
		pending.Add(new GridHost(start, end, 0, false));
		ArrayList result = new ArrayList();
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			SplitAround(span, result, pending);
		}
		spans.RemoveRange(0, spans.Count);
		for (int i = 0; i < result.Count; i++)
		{
			GridHost piece = (GridHost)result[i];
			InsertSpan(piece.abp, piece.ᜁ, piece.ᜃ);
		}
	}

	/// <summary>
	/// Loops backward because holes are removed and appended while iterating. Each hole resets
	/// keepWhole, so the last hole tested decides whether the whole span is added.
	/// </summary>
	private void SplitAround(GridHost span, ArrayList result, ArrayList pending)
	{
		if (pending.Count == 0)
		{
			result.Add(span.ᜀ());
			return;
		}
		bool keepWhole = false;
		for (int i = pending.Count - 1; i >= 0; i--)
		{
			GridHost hole = (GridHost)pending[i];
			int holeStart = hole.abp;
			int holeEnd = hole.ᜁ;
			// For example, with hole [0,20] and span [5,8], the hole is replaced by [0,4] and
			// [9,20], and the span itself is not added.
			if (span.abp > holeStart && span.ᜁ < holeEnd)
			{
				GridHost before = new GridHost(holeStart, span.abp - 1, 0, false);
				GridHost after = new GridHost(span.ᜁ + 1, holeEnd, 0, false);
				pending.Remove(hole);
				pending.Add(before);
				pending.Add(after);
				keepWhole = false;
			}
			else if (span.abp > holeEnd || span.ᜁ < holeStart)
			{
				keepWhole = true;
			}
			else if (span.abp >= holeStart && span.abp <= holeEnd && span.ᜁ > holeEnd)
			{
				hole.ᜁ = span.abp - 1;
				GridHost tail = span.ᜀ();
				tail.abp = holeEnd + 1;
				result.Add(tail);
				keepWhole = false;
			}
			else if (span.abp < holeStart && span.ᜁ >= holeStart && span.ᜁ <= holeEnd)
			{
				hole.abp = span.ᜁ + 1;
				GridHost head = span.ᜀ();
				head.ᜁ = holeStart - 1;
				result.Add(head);
				keepWhole = false;
			}
			else if (span.abp <= holeStart && span.ᜁ >= holeEnd)
			{
				keepWhole = false;
				pending.Remove(hole);
				if (span.abp != holeStart)
				{
					GridHost head = span.ᜀ();
					head.ᜁ = holeStart - 1;
					result.Add(head);
				}
				if (span.ᜁ != holeEnd)
				{
					GridHost tail = span.ᜀ();
					tail.abp = holeEnd + 1;
					result.Add(tail);
				}
			}
		}
		if (keepWhole)
		{
			result.Add(span.ᜀ());
		}
	}

	/// <summary>
	/// For example, with index 4, [6,9] becomes [7,10], while [2,5] and [4,7] grow to [2,6] and
	/// [4,8]. No rebuild follows.
	/// </summary>
	public void ShiftSpans(int index)
	{
		for (int i = 0; i < spans.Count; i++)
		{
			GridHost span = this[i];
			if (index < span.abp)
			{
				span.abp++;
				span.ᜁ++;
			}
			else if (span.ᜁ >= index)
			{
				span.ᜁ++;
			}
		}
	}

	/// <summary>
	/// Loops backward because single-index entries at index are removed. For example, with index 4,
	/// [3,5] becomes [3,4] and [6,9] becomes [5,8].
	/// </summary>
	public void DeleteRange(int index)
	{
		for (int i = spans.Count - 1; i >= 0; i--)
		{
			GridHost span = this[i];
			if (index == span.abp && index == span.ᜁ)
			{
				spans.Remove(span);
			}
			else if (index < span.abp)
			{
				span.abp--;
				span.ᜁ--;
			}
			else if (span.ᜁ >= index)
			{
				span.ᜁ--;
			}
		}
		// Re-inserting from a copy passes only the bounds and ᜃ, so ᜂ is worked out again from
		// scratch.
		ArrayList copy = new ArrayList(spans);
		spans.RemoveRange(0, spans.Count);
		for (int i = 0; i < copy.Count; i++)
		{
			GridHost span = (GridHost)copy[i];
			InsertSpan(span.abp, span.ᜁ, span.ᜃ);
		}
	}

	/// <summary>
	/// Keeps only indices 0 to count - 1. Entries starting later are dropped and the rest are
	/// clipped, and a count of 0 empties the list.
	/// </summary>
	public void TruncateAt(int count)
	{
		if (count == 0)
		{
			spans.RemoveRange(0, spans.Count);
			return;
		}
		int last = count - 1;
		for (int i = spans.Count - 1; i >= 0; i--)
		{
			GridHost span = this[i];
			if (span.abp > last)
			{
				spans.Remove(span);
			}
			else if (span.ᜁ >= last)
			{
				span.ᜁ = last;
			}
		}
		ArrayList copy = new ArrayList(spans);
		spans.RemoveRange(0, spans.Count);
		for (int i = 0; i < copy.Count; i++)
		{
			GridHost span = (GridHost)copy[i];
			InsertSpan(span.abp, span.ᜁ, span.ᜃ);
		}
	}
}
