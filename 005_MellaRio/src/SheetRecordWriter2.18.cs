/*
 * Picks which cell records fit a chain of CellArray nodes, and keeps node lists sorted by
 * position. BuildBands chooses a kind code from the last node or the last two nodes.
 * CollectReferences then gathers indexes of cellRecords or hiddenRecords whose jta suits that
 * kind, and CollectFormulaNode prunes those indexes node by node. For kind 3 the survivors may be
 * narrowed further by border. CollectRanges sends each node into one of three lists by its layout
 * mode, and CollectIndexedNodes keeps each list in position order.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
	private WorkbookContext context;
	private LayoutMode layoutMode;
	private int defaultPosition;
	private ArrayList cellRecords;
	private ArrayList hiddenRecords;

	/// <summary>
	/// cells must be non-empty, since its last element is read at once.
	/// </summary>
	private ArrayList BuildBands(ArrayList cells, LayoutMode mode, bool bordered)
	{
		byte kind = 0;
		CellArray last = (CellArray)cells[cells.Count - 1];
		bool hasAnchor = false;
		int anchor = 0;
		if (last.jud() > 1)
		{
			kind = last.jto ? (byte)3 : (byte)1;
		}
		else if ((short)last.jue() == -2 && cells.Count >= 2 && ((CellArray)cells[cells.Count - 2]).jud() > 1)
		{
			if (((CellArray)cells[cells.Count - 2]).jto)
			{
				kind = 3;
			}
			else
			{
				// In this branch a trailing node with jtn entries becomes an anchor and is removed
				// from the caller's list, so it filters by matching jtj() instead of being pruned
				// as a node.
				kind = 1;
				if (last.jtn.Count > 0)
				{
					hasAnchor = true;
					anchor = (int)last.jtn[0];
					cells.RemoveAt(cells.Count - 1);
				}
			}
		}
		else if (mode == LayoutMode.BeginGroup && cells.Count < context.gbe().aqsf())
		{
			int index = (short)last.jue();
			// An index of -2 uses defaultPosition instead of an entry lookup.
			int position = index != -2 ? context.gbi().aqse(index).qmx() : defaultPosition;
			if (index >= 0 && position < context.gbe().aqsf() - 1 && context.gbi().aqse(index).qmv())
			{
				kind = 3;
			}
		}

		// An empty candidate set is returned at once and skips pruning.
		ArrayList result = CollectReferences(mode, kind);
		if (result.Count == 0)
		{
			return result;
		}
		for (int i = 0; i < cells.Count; i++)
		{
			// isLast is true only for the final node, which lets kind 3 demand an exact position
			// match there.
			CollectFormulaNode((CellArray)cells[i], result, mode, i == cells.Count - 1, kind, hasAnchor, anchor);
		}
		if (kind != 3)
		{
			return result;
		}

		short lastIndex = (short)((CellArray)cells[cells.Count - 1]).jue();
		if (lastIndex == -2 || !context.gbi().aqse(lastIndex).qmv() || context.gbi().aqse(lastIndex).qob())
		{
			return result;
		}

		// The narrowing replaces the result only when something survives. With candidates {0, 1}
		// that both have jta None and bordered true, nothing passes, so {0, 1} is returned
		// unchanged.
		ArrayList filtered = new ArrayList();
		for (int r = 0; r < result.Count; r++)
		{
			CellInfo info = (CellInfo)cellRecords[(int)result[r]];
			bool keep;
			if (bordered)
			{
				keep = info.jta != BorderSide.None && info.jta != BorderSide.DiagonalDown && info.jta != BorderSide.DiagonalUp;
			}
			else
			{
				keep = info.jta == BorderSide.None;
			}
			if (keep)
			{
				filtered.Add(result[r]);
			}
		}
		if (filtered.Count > 0)
		{
			result = filtered;
		}
		return result;
	}

	/// <summary>
	/// Prunes indexes in place. In BeginGroup it reads cellRecords, otherwise hiddenRecords.
	/// Removals are collected and applied only after both scans, so iteration never sees shifted
	/// indexes. An index queued twice does no harm, because ArrayList.Remove ignores items that are
	/// not found.
	/// </summary>
	private void CollectFormulaNode(CellArray node, ArrayList indexes, LayoutMode mode, bool isLast, byte kind, bool hasAnchor, int anchor)
	{
		ArrayList removed = new ArrayList();
		if (node.jtn.Count > 0)
		{
			for (int b = 0; b < indexes.Count; b++)
			{
				bool remove = true;
				CellInfo info = mode == LayoutMode.BeginGroup
					? (CellInfo)cellRecords[(int)indexes[b]]
					: (CellInfo)hiddenRecords[(int)indexes[b]];
				short index = (short)node.jue();
				bool isDefault = index == -2 || index == 254;
				int position = isDefault ? defaultPosition : context.gbi().aqse(index).qmx();
				// A record survives only if the anchor matches when one is set and position is at
				// most jtc - 1, with exact equality for the last node when kind is 3. For example,
				// with jtc 3 a position of 2 passes and 1 fails. A jtn value must then equal the
				// record's value at that position.
				if ((!hasAnchor || info.jtj() == anchor)
					&& !(isLast && kind == 3 && position != info.jtc - 1)
					&& position <= info.jtc - 1)
				{
					for (int i = 0; i < node.jtn.Count; i++)
					{
						int current = isDefault ? info.jtj() : info.jtd[position];
						if (current == (int)node.jtn[i])
						{
							remove = false;
							break;
						}
					}
				}
				if (remove)
				{
					removed.Add(indexes[b]);
				}
			}
		}

		// When jtp is set, every record whose jtg() is false is also dropped.
		if (node.jtp)
		{
			for (int l = 0; l < indexes.Count; l++)
			{
				int n = (int)indexes[l];
				CellInfo info = mode == LayoutMode.BeginGroup ? (CellInfo)cellRecords[n] : (CellInfo)hiddenRecords[n];
				if (!info.jtg())
				{
					removed.Add(n);
				}
			}
		}

		for (int r = 0; r < removed.Count; r++)
		{
			indexes.Remove(removed[r]);
		}
	}

	/// <summary>
	/// Kind 1 keeps records with a jta other than None or either diagonal, and kind 0 keeps only
	/// None. Kind 3 drops only DiagonalDown, but only in BeginGroup; in EndGroup it keeps
	/// everything, like any other kind. Other modes return an empty list.
	/// </summary>
	private ArrayList CollectReferences(LayoutMode mode, byte kind)
	{
		ArrayList result = new ArrayList();
		if (mode == LayoutMode.BeginGroup)
		{
			for (int b = 0; b < cellRecords.Count; b++)
			{
				CellInfo info = (CellInfo)cellRecords[b];
				bool include;
				if (kind == 1)
				{
					include = info.jta != BorderSide.None && info.jta != BorderSide.DiagonalDown && info.jta != BorderSide.DiagonalUp;
				}
				else if (kind == 0)
				{
					include = info.jta == BorderSide.None;
				}
				else if (kind == 3)
				{
					include = info.jta != BorderSide.DiagonalDown;
				}
				else
				{
					include = true;
				}
				if (include)
				{
					result.Add(b);
				}
			}
		}
		else if (mode == LayoutMode.EndGroup)
		{
			for (int d = 0; d < hiddenRecords.Count; d++)
			{
				CellInfo info = (CellInfo)hiddenRecords[d];
				bool include;
				if (kind == 1)
				{
					include = info.jta != BorderSide.None && info.jta != BorderSide.DiagonalDown && info.jta != BorderSide.DiagonalUp;
				}
				else if (kind == 0)
				{
					include = info.jta == BorderSide.None;
				}
				else
				{
					include = true;
				}
				if (include)
				{
					result.Add(d);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Nodes with index -2 or 254 are placed by the writer's own layoutMode at defaultPosition.
	/// Others go by their entry's qls, and a node matching no branch is dropped.
	/// </summary>
	private void CollectRanges(ArrayList nodes, ArrayList groupNodes, ArrayList endNodes, ArrayList nestedNodes)
	{
		for (int a = 0; a < nodes.Count; a++)
		{
			CellArray node = (CellArray)nodes[a];
			short index = (short)node.jue();
			if (index == -2 || index == 254)
			{
				if (layoutMode == LayoutMode.BeginGroup)
				{
					CollectIndexedNodes(defaultPosition, node, groupNodes);
				}
				else if (layoutMode == LayoutMode.EndGroup)
				{
					CollectIndexedNodes(defaultPosition, node, endNodes);
				}
				continue;
			}

			LayoutMode entryMode = context.gbi().aqse(index).qls;
			if (entryMode == LayoutMode.BeginGroup)
			{
				CollectIndexedNodes(context.gbi().aqse(index).qmx(), node, groupNodes);
			}
			else if (entryMode == LayoutMode.EndGroup)
			{
				CollectIndexedNodes(context.gbi().aqse(index).qmx(), node, endNodes);
			}
			else if (entryMode == LayoutMode.Nested)
			{
				CollectIndexedNodes(context.gbi().aqse(index).qmx(), node, nestedNodes);
			}
		}
	}

	/// <summary>
	/// Inserts before the first node with a greater position, so equal positions keep their arrival
	/// order. Positions [1, 3] become [1, 2, 3] after inserting 2, and [1, 3, 3] after inserting 3.
	/// </summary>
	private void CollectIndexedNodes(int position, CellArray node, ArrayList list)
	{
		bool inserted = false;
		for (int b = 0; b < list.Count; b++)
		{
			CellArray current = (CellArray)list[b];
			short index = (short)current.jue();
			int currentPosition = (index == -2 || index == 254) ? defaultPosition : context.gbi().aqse(index).qmx();
			if (position < currentPosition)
			{
				list.Insert(b, node);
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			list.Add(node);
		}
	}

	/// <summary>
	/// A null value is replaced by the result of RecordTableEnumerator.b with these fixed
	/// arguments.
	/// </summary>
	private object ValueOrDefault(object value)
	{
		if (value != null)
		{
			return value;
		}
		return RecordTableEnumerator.b("", 19);
	}
}
