/*
 * Flattens a tree of positioned nodes into lists of int arrays, one per output row, where slots 0
 * to 3 hold a level, a code, a level count and a flag word, and each slot from 4 on holds the
 * position at one tree level. BuildEntries and BuildTable walk the children depth-first through
 * AppendEntries or CollectEntries. The walk shares one mutable current array that holds the last
 * path written, so a new leaf rewrites only the slots that changed. Leaves whose last level has
 * explicit subtotals are gathered into a pending list, kept unique by position, and become
 * trailing rows after the walk.
 */
using System;
using System.Collections;

internal partial class TreeNode
{
	/// <summary>
	/// Set only by InsertChild; the row builders follow it upward to fill ancestor slots, and it
	/// stays null on a root.
	/// </summary>
	private TreeNode parent;

	private int position;

	/// <summary>
	/// When set, the row builders shift this node's position left by one and merge it into slot 3
	/// of the row.
	/// </summary>
	private bool flagged;

	internal ArrayList children;

	internal int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	internal bool Flagged
	{
		get
		{
			return flagged;
		}
		set
		{
			flagged = value;
		}
	}

	internal ArrayList Children
	{
		get
		{
			return children;
		}
		set
		{
			children = value;
		}
	}

	/// <summary>
	/// Creates the list on first use and links the parent so that upward walks from the child reach
	/// this node.
	/// </summary>
	internal void InsertChild(int index, TreeNode child)
	{
		if (children == null)
		{
			children = new ArrayList();
		}
		child.parent = this;
		children.Insert(index, child);
	}

	/// <summary>
	/// Deep copy: the scalars are copied, then the whole subtree is rebuilt. If the source has no
	/// children, this node's existing children are kept.
	/// </summary>
	internal void CopyStateFrom(TreeNode source)
	{
		position = source.position;
		flagged = source.flagged;
		CloneChildren(source);
	}

	internal void CloneChildren(TreeNode source)
	{
		if (source.children != null && source.children.Count != 0)
		{
			children = new ArrayList();
			int index = 0;
			foreach (TreeNode item in source.children)
			{
				TreeNode copy = new TreeNode();
				copy.CopyStateFrom(item);
				InsertChild(index++, copy);
			}
		}
	}

	internal bool HasChildren()
	{
		if (children != null)
		{
			return children.Count != 0;
		}
		return false;
	}

	internal bool IsRoot
	{
		get
		{
			return parent == null;
		}
	}

	/// <summary>
	/// Repeats each existing child span times in place and needs a non-null children list. For span
	/// 3 and children [A, B], the list becomes [A, A1, A2, B, B1, B2], where A keeps position 0 and
	/// the copies get positions 1 and 2, all flagged. With span 1 the method only resets positions
	/// and sets flags.
	/// </summary>
	internal void ExpandSpan(int span)
	{
		int index = 0;
		while (index < children.Count)
		{
			TreeNode child = (TreeNode)children[index];
			child.position = 0;
			child.flagged = true;
			for (int offset = 1; offset < span; offset++)
			{
				TreeNode copy = new TreeNode();
				copy.position = offset;
				copy.flagged = true;
				InsertChild(index + offset, copy);
				// Each copy gets its own clone of the original child's subtree, so every repeat
				// carries the same descendants.
				copy.CloneChildren(child);
			}
			// Steps past the child and the copies just inserted after it.
			index += span;
		}
	}

	internal ArrayList BuildEntries(CellRecord14 table, bool useFooters, int depth)
	{
		if (!HasChildren())
		{
			return null;
		}
		EntryList entries = useFooters ? table.Footers : table.Headers;
		// Slots 0 to 3 form the row header; slot 4 plus the level holds the position at that
		// level.
		int[] current = new int[4 + entries.Count];
		ArrayList result = new ArrayList();
		int groupCount = table.Groups.Count;
		BlockKind2 kind = table.Kind;
		ArrayList pending = null;
		CellEntry3 lastEntry = entries.EntryAt(entries.Count - 1);
		int levelCount = entries.Count;
		// Blank separator rows are added only for footers that have more than one level and
		// pending work.
		bool addBlankRows = useFooters && levelCount > 1 && table.HasPendingWork;
		int[] blankRow = null;
		if (addBlankRows)
		{
			blankRow = new int[current.Length];
			blankRow[1] = 14;
			blankRow[2] = 1;
			blankRow[3] = 8192;
		}
		// Explicit subtotals on the last level cannot be emitted inside the walk, so its leaves
		// are collected for the trailing rows.
		if (levelCount > 1 && !lastEntry.IsDataField && !lastEntry.SubtotalAtTop && !lastEntry.DefaultSubtotal)
		{
			pending = new ArrayList();
		}
		// With a single level, the result is one row per group, with the group stored in slot 4.
		// For example, group 2 gives a slot 3 value of 4096 | 4 = 4100.
		if (levelCount == 1)
		{
			for (int group = 0; group < groupCount; group++)
			{
				int[] row = new int[current.Length];
				row[0] = 0;
				row[1] = 0;
				row[2] = 1;
				row[3] = 4096 | (group << 1);
				row[4] = group;
				result.Add(row);
			}
			return result;
		}
		if (depth == 0)
		{
			// At depth 0 the top-level children themselves are repeated once per group.
			ExpandSpan(groupCount);
		}
		foreach (TreeNode child in children)
		{
			// A value of -1 makes the first leaf under this child write a full row instead of a
			// partial update.
			current[0] = -1;
			child.AppendEntries(result, entries, 0, groupCount, kind, current, 0, depth, pending);
			if (addBlankRows)
			{
				int[] row = new int[current.Length];
				Array.Copy(blankRow, 0, row, 0, row.Length);
				row[4] = child.position;
				result.Add(row);
			}
		}
		// For each pending leaf and each subtotal function bit from 1 to 11 set on the last entry,
		// one row is added per group. Only the first of these rows gets level 0; the rest get
		// levelCount - 1. Outer slots are filled with 32767 and the last slot with the leaf
		// position. The row is filled after it is added, which works because the list holds a
		// reference to the array.
		if (pending != null)
		{
			bool first = true;
			foreach (TreeNode node in pending)
			{
				for (int function = 1; function < 12; function++)
				{
					if (!lastEntry.HasSubtotal((short)(1 << function)))
					{
						continue;
					}
					for (int group = 0; group < groupCount; group++)
					{
						int[] row = new int[current.Length];
						row[0] = first ? 0 : levelCount - 1;
						first = false;
						row[1] = function + 1;
						row[2] = levelCount;
						row[3] = 5121 | (group << 1);
						result.Add(row);
						for (int level = 0; level < entries.Count - 1; level++)
						{
							row[4 + level] = 32767;
						}
						row[4 + entries.Count - 1] = node.position;
					}
				}
			}
		}
		// Adds total rows per group for footers of a selected table or headers of a locked one.
		if ((table.IsSelected && useFooters) || (table.IsLocked3 && !useFooters))
		{
			for (int group = 0; group < groupCount; group++)
			{
				int[] row = new int[current.Length];
				row[0] = 0;
				row[1] = 13;
				row[2] = 1;
				row[3] = 6657 | (group << 1);
				result.Add(row);
			}
		}
		return result;
	}

	private void AppendEntries(ArrayList result, EntryList entries, int level, int groupCount, BlockKind2 kind, int[] current, int reserved, int depth, ArrayList pending)
	{
		// One level above the target depth, this node's children are repeated per group before
		// they are walked.
		if (level == depth - 1)
		{
			ExpandSpan(groupCount);
		}
		if (HasChildren())
		{
			foreach (TreeNode child in children)
			{
				child.AppendEntries(result, entries, level + 1, groupCount, kind, current, reserved, depth, pending);
			}
			// Records the deepest level that is shared, so that the next leaf rewrites only the
			// slots from its own level up to this one.
			current[0] = level;
			// No subtotal rows are written at the target depth, or at the level above it when that
			// depth is the next-to-last level.
			if (level == depth)
			{
				return;
			}
			if (level == depth - 1 && depth == entries.Count - 1)
			{
				return;
			}
			CellEntry3 entry = entries.EntryAt(level);
			if (entry.SubtotalAtTop)
			{
				return;
			}
			if (entry.DefaultSubtotal)
			{
				for (int group = 0; group < groupCount; group++)
				{
					int[] row = new int[current.Length];
					Array.Copy(current, 4, row, 4, row.Length - 4);
					row[0] = level;
					row[1] = 1;
					row[2] = level + 1;
					// The group is shifted into bits 1 and up, so group 1 gives 4609 | 2 = 4611.
					row[3] = 4609 | (group << 1);
					result.Add(row);
				}
				return;
			}
			for (int function = 1; function < 12; function++)
			{
				if (!entry.HasSubtotal((short)(1 << function)))
				{
					continue;
				}
				for (int group = 0; group < groupCount; group++)
				{
					int[] row = new int[current.Length];
					Array.Copy(current, 4, row, 4, row.Length - 4);
					row[0] = level;
					row[1] = function + 1;
					row[2] = level + 1;
					row[3] = 4609 | (group << 1);
					result.Add(row);
				}
			}
			return;
		}
		// Leaves with equal positions under different parents are recorded only once.
		if (pending != null)
		{
			bool found = false;
			foreach (TreeNode node in pending)
			{
				if (node.position == position)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				pending.Add(this);
			}
		}
		int[] entryRow = new int[current.Length];
		if (current[0] != -1)
		{
			Array.Copy(current, 0, entryRow, 0, entryRow.Length);
			// The first child of its parent starts a new branch, so the ancestor slots down to
			// current[0] change as well. 65025 is 0xFE01, so the AND clears bits 1 to 8 before a
			// flagged position, shifted left by one, is merged in; position 3 puts 6 into those
			// bits.
			if (parent.children[0] == this)
			{
				TreeNode node = this;
				for (int index = level; index >= current[0]; index--)
				{
					entryRow[4 + index] = current[4 + index] = node.position;
					if (node.flagged)
					{
						entryRow[3] &= 65025;
						entryRow[3] |= node.position << 1;
						current[3] = entryRow[3];
					}
					node = node.parent;
				}
			}
			else
			{
				// A later sibling shares every ancestor slot and changes only its own level and
				// position.
				entryRow[0] = current[0] = level;
				entryRow[4 + level] = current[4 + level] = position;
				if (level == depth)
				{
					entryRow[3] &= 65025;
					entryRow[3] |= position << 1;
					current[3] = entryRow[3];
				}
			}
		}
		else
		{
			// The first leaf of a top-level subtree writes its whole path upward, merges each
			// flagged position into 4096, and then seeds current with this row.
			entryRow[0] = 0;
			entryRow[1] = 0;
			entryRow[2] = entries.Count;
			entryRow[3] = 4096;
			TreeNode node = this;
			for (int index = level; index >= 0; index--)
			{
				entryRow[4 + index] = node.position;
				if (node.flagged)
				{
					entryRow[3] |= node.position << 1;
				}
				node = node.parent;
			}
			Array.Copy(entryRow, 0, current, 0, entryRow.Length);
		}
		result.Add(entryRow);
	}

	/// <summary>
	/// Builds rows like BuildEntries but without group repetition, so slot 3 uses fixed values and
	/// blank rows are chosen per level.
	/// </summary>
	internal ArrayList BuildTable(CellRecord14 table, bool useFooters)
	{
		if (!HasChildren())
		{
			return null;
		}
		EntryList entries = useFooters ? table.Footers : table.Headers;
		int[] current = new int[4 + entries.Count];
		ArrayList result = new ArrayList();
		BlockKind2 kind = table.Kind;
		ArrayList pending = null;
		int levelCount = entries.Count;
		CellEntry3 lastEntry = entries.EntryAt(levelCount - 1);
		bool[] blankRows = new bool[entries.Count];
		// Only row-type lists with more than one level get blank rows, and never after the last
		// level.
		if (entries.CurrentLevel == ContentKind2.Row && entries.Count > 1)
		{
			for (int level = 0; level < blankRows.Length - 1; level++)
			{
				blankRows[level] = entries.EntryAt(level).InsertBlankRow;
			}
		}
		if (levelCount > 1 && !lastEntry.IsDataField && !lastEntry.SubtotalAtTop && !lastEntry.DefaultSubtotal)
		{
			pending = new ArrayList();
		}
		foreach (TreeNode child in children)
		{
			current[0] = -1;
			child.CollectEntries(result, entries, 0, blankRows, current, pending);
		}
		CellEntry3 firstEntry = entries.EntryAt(0);
		// When the first level shows all items, one row is added per visible item, with the item
		// index in slot 4.
		if (firstEntry.ShowAllItems)
		{
			for (int index = 0; index < firstEntry.Items.Count; index++)
			{
				if (firstEntry.Items.ItemAt(index).IsVisible)
				{
					int[] row = new int[current.Length];
					Array.Copy(current, 4, row, 4, row.Length - 4);
					row[0] = 0;
					row[1] = 0;
					row[2] = 1;
					row[4] = index;
					result.Add(row);
				}
			}
		}
		if (pending != null)
		{
			bool first = true;
			foreach (TreeNode node in pending)
			{
				for (int function = 1; function < 12; function++)
				{
					if (!lastEntry.HasSubtotal((short)(1 << function)))
					{
						continue;
					}
					int[] row = new int[current.Length];
					row[0] = first ? 0 : levelCount - 1;
					first = false;
					row[1] = function + 1;
					row[2] = levelCount;
					row[3] = 1024;
					result.Add(row);
					for (int level = 0; level < entries.Count - 1; level++)
					{
						row[4 + level] = 32767;
					}
					row[4 + entries.Count - 1] = node.position;
				}
			}
		}
		if ((table.IsSelected && useFooters) || (table.IsLocked3 && !useFooters))
		{
			// Result is not empty here because every leaf reached by the walk adds a row; the
			// total row copies the path slots of the first row.
			int[] firstRow = (int[])result[0];
			int[] totalRow = new int[firstRow.Length];
			Array.Copy(firstRow, 4, totalRow, 4, totalRow.Length - 4);
			totalRow[1] = 13;
			totalRow[2] = 1;
			totalRow[3] = 2560;
			result.Add(totalRow);
		}
		return result;
	}

	internal void CollectEntries(ArrayList result, EntryList entries, int level, bool[] blankRows, int[] current, ArrayList pending)
	{
		if (HasChildren())
		{
			foreach (TreeNode child in children)
			{
				child.CollectEntries(result, entries, level + 1, blankRows, current, pending);
			}
			// A parent at this level takes its subtotal and show-all settings from the entry one
			// level deeper.
			CellEntry3 nextEntry = entries.EntryAt(level + 1);
			int[] lastItemRow = null;
			if (nextEntry.ShowAllItems)
			{
				for (int index = 0; index < nextEntry.Items.Count; index++)
				{
					if (nextEntry.Items.ItemAt(index).IsVisible)
					{
						int[] row = new int[current.Length];
						Array.Copy(current, 0, row, 0, row.Length);
						row[4 + level + 1] = index;
						result.Add(row);
						lastItemRow = row;
					}
				}
			}
			if (lastItemRow != null)
			{
				// Only the local reference is replaced, so the subtotal and blank rows below use
				// the last item row's values, while the caller's array does not receive this
				// level.
				current = new int[current.Length];
				Array.Copy(lastItemRow, current, current.Length);
			}
			current[0] = level;
			if (nextEntry.HasSubtotals)
			{
				if (nextEntry.DefaultSubtotal)
				{
					int[] row = new int[current.Length];
					Array.Copy(current, 4, row, 4, row.Length - 4);
					row[0] = level;
					row[1] = 1;
					row[2] = level + 1;
					row[3] = 512;
					result.Add(row);
				}
				else if (!nextEntry.SubtotalAtTop)
				{
					for (int function = 1; function < 12; function++)
					{
						if (nextEntry.HasSubtotal((short)(1 << function)))
						{
							int[] row = new int[current.Length];
							Array.Copy(current, 4, row, 4, row.Length - 4);
							row[0] = level;
							row[1] = function + 1;
							row[2] = level + 1;
							row[3] = 512;
							result.Add(row);
						}
					}
				}
			}
			// The blank row keeps the outer path slots from current and puts this node's position
			// at its own level.
			if (blankRows[level])
			{
				int[] blankRow = new int[current.Length];
				blankRow[0] = level;
				blankRow[1] = 14;
				blankRow[2] = 1;
				blankRow[3] = 8192;
				if (level != 0)
				{
					// Copies one slot of outer position per level above this one.
					Array.Copy(current, 4, blankRow, 4, level);
				}
				blankRow[4 + level] = position;
				result.Add(blankRow);
			}
			return;
		}
		if (pending != null)
		{
			bool found = false;
			foreach (TreeNode node in pending)
			{
				if (node.position == position)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				pending.Add(this);
			}
		}
		int[] entryRow = new int[current.Length];
		// This mirrors AppendEntries without the flag handling: a first child rewrites slots up to
		// current[0], and later siblings rewrite only their own level.
		if (current[0] != -1)
		{
			Array.Copy(current, 0, entryRow, 0, entryRow.Length);
			if (parent.children[0] == this)
			{
				TreeNode node = this;
				for (int index = level; index >= current[0]; index--)
				{
					current[4 + index] = entryRow[4 + index] = node.position;
					node = node.parent;
				}
			}
			else
			{
				current[0] = entryRow[0] = level;
				current[4 + level] = entryRow[4 + level] = position;
			}
		}
		else
		{
			// A first leaf writes a full row with a flag word of 0 and walks up the parents to
			// fill every ancestor slot.
			entryRow[0] = 0;
			entryRow[1] = 0;
			entryRow[2] = entries.Count;
			entryRow[3] = 0;
			entryRow[4 + level] = position;
			TreeNode node = parent;
			for (int index = level - 1; index >= 0; index--)
			{
				entryRow[4 + index] = node.position;
				node = node.parent;
			}
			Array.Copy(entryRow, 0, current, 0, entryRow.Length);
		}
		result.Add(entryRow);
	}
}
