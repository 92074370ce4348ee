/*
 * Builds a list of record positions from ColumnBlocks (mode 1) or Spans (mode 2) and narrows it by
 * a chain of ItemLink objects. CollectGroup picks a filter byte from the last one or two links,
 * and CollectFormatIndices gathers candidates by record kind. AppendRecordGroup then strips
 * candidates that fail each link in turn. With filter 3, a final pass may keep only kind-0 or only
 * non-special records. AppendMatches and InsertRecord separately sort links into three lists by
 * layout kind, each ordered by level.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	private ArrayList CollectGroup(ArrayList links, LayoutMode mode, bool excludeSpecial)
	{
		byte filter = 0;
		// Assumes links is non-empty; an empty list throws here.
		ItemLink last = (ItemLink)links[links.Count - 1];
		bool restrictToKey = false;
		int key = 0;
		if (((ItemLink)links[links.Count - 1]).jne() > 1)
		{
			if (((ItemLink)links[links.Count - 1]).jmp)
			{
				filter = 3;
			}
			else
			{
				filter = 1;
			}
		}
		else if ((short)last.jnf() == -2 && links.Count >= 2 && ((ItemLink)links[links.Count - 2]).jne() > 1)
		{
			if (((ItemLink)links[links.Count - 2]).jmp)
			{
				filter = 3;
			}
			else
			{
				filter = 1;
				if (last.jmo.Count > 0)
				{
					restrictToKey = true;
					key = (int)last.jmo[0];
					// Removes the last link from the caller's list, so it is not applied as a link
					// filter. Its first value instead restricts records through jml() == key.
					links.RemoveAt(links.Count - 1);
				}
			}
		}
		else if (mode == (LayoutMode)1 && links.Count < asie.Secondary().apmf())
		{
			int index = (short)((ItemLink)links[links.Count - 1]).jnf();
			int level = 0;
			if (index != -2)
			{
				level = asie.Records().apmg(index).qdx();
			}
			else
			{
				level = asim;
			}
			if (index >= 0 && level < asie.Secondary().apmf() - 1 && asie.Records().apmg(index).qfe())
			{
				filter = 3;
			}
		}

		// An empty candidate list is returned at once, so no link processing happens.
		ArrayList indices = CollectFormatIndices(mode, filter);
		if (indices.Count == 0)
		{
			return indices;
		}
		for (int i = 0; i < links.Count; i++)
		{
			// Each link removes indices in place, so later links only see survivors; isLast lets
			// the final link apply the filter-3 level rule.
			AppendRecordGroup((ItemLink)links[i], indices, mode, i == links.Count - 1, filter, restrictToKey, key);
		}
		if (filter != 3)
		{
			return indices;
		}

		short lastIndex = (short)((ItemLink)links[links.Count - 1]).jnf();
		// The kind pass applies only when the last link has a real index whose record has qfe()
		// true and qfd() false.
		if (lastIndex == -2 || !asie.Records().apmg((int)lastIndex).qfe() || asie.Records().apmg((int)lastIndex).qfd())
		{
			return indices;
		}
		ArrayList filtered = new ArrayList();
		for (int i = 0; i < indices.Count; i++)
		{
			CellRecord2 record = (CellRecord2)ColumnBlocks[(int)indices[i]];
			if (excludeSpecial)
			{
				if ((int)record.jmb != 0 && record.jmb != (RecordKind)13 && record.jmb != (RecordKind)14)
				{
					filtered.Add(indices[i]);
				}
			}
			else if ((int)record.jmb == 0)
			{
				filtered.Add(indices[i]);
			}
		}
		// If the kind pass would leave nothing, the unfiltered indices are kept.
		if (filtered.Count > 0)
		{
			indices = filtered;
		}
		return indices;
	}

	private void AppendRecordGroup(ItemLink link, ArrayList indices, LayoutMode mode, bool isLast, byte filter, bool restrictToKey, int key)
	{
		// Removals are collected first and applied after both loops, so the index loops never skip
		// entries.
		ArrayList removed = new ArrayList();
		if (link.jmo.Count > 0)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				bool remove = true;
				CellRecord2 record = null;
				if (mode != (LayoutMode)1)
				{
					record = (CellRecord2)Spans[(int)indices[i]];
				}
				else
				{
					record = (CellRecord2)ColumnBlocks[(int)indices[i]];
				}
				short index = (short)link.jnf();
				int level = 0;
				// Both -2 and 254 use asim as the level and compare against jml() instead of
				// jme[level].
				if (index == -2 || index == 254)
				{
					level = asim;
				}
				else
				{
					level = asie.Records().apmg((int)index).qdx();
				}
				if (!restrictToKey || record.jml() == key)
				{
					// Level must not exceed jmd - 1, which keeps jme[level] in range. With filter
					// 3 on the last link, level must equal jmd - 1 exactly.
					if (!(isLast && filter == 3 && level != record.jmd - 1) && level <= record.jmd - 1)
					{
						for (int j = 0; j < link.jmo.Count; j++)
						{
							if (index == -2 || index == 254)
							{
								if (record.jml() == (int)link.jmo[j])
								{
									remove = false;
									break;
								}
							}
							else if (record.jme[level] == (int)link.jmo[j])
							{
								remove = false;
								break;
							}
						}
					}
				}
				if (remove)
				{
					removed.Add(indices[i]);
				}
			}
		}
		// When jmq is set, records whose jmh() is false are dropped too. A position may then
		// appear twice in removed, which is harmless because Remove ignores values it no longer
		// finds.
		if (link.jmq)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				int position = (int)indices[i];
				CellRecord2 record = null;
				if (mode != (LayoutMode)1)
				{
					record = (CellRecord2)Spans[position];
				}
				else
				{
					record = (CellRecord2)ColumnBlocks[position];
				}
				if (!record.jmh())
				{
					removed.Add(position);
				}
			}
		}
		for (int i = 0; i < removed.Count; i++)
		{
			indices.Remove(removed[i]);
		}
	}

	private ArrayList CollectFormatIndices(LayoutMode mode, byte filter)
	{
		ArrayList result = new ArrayList();
		// Filter 1 excludes kinds 0, 13 and 14, filter 0 keeps only kind 0, and filter 3 excludes
		// kind 13. Any other mode returns an empty list.
		if (mode == (LayoutMode)1)
		{
			for (int i = 0; i < ColumnBlocks.Count; i++)
			{
				CellRecord2 record = (CellRecord2)ColumnBlocks[i];
				if (filter == 1)
				{
					if ((int)record.jmb == 0 || record.jmb == (RecordKind)13 || record.jmb == (RecordKind)14)
					{
						continue;
					}
				}
				else if (filter == 0)
				{
					if ((int)record.jmb != 0)
					{
						continue;
					}
				}
				else if (filter == 3)
				{
					if (record.jmb == (RecordKind)13)
					{
						continue;
					}
				}
				result.Add(i);
			}
		}
		else if (mode == (LayoutMode)2)
		{
			// Mode 2 has no filter-3 branch, so filter 3 keeps every span.
			for (int i = 0; i < Spans.Count; i++)
			{
				CellRecord2 record = (CellRecord2)Spans[i];
				if (filter == 1)
				{
					if ((int)record.jmb == 0 || record.jmb == (RecordKind)13 || record.jmb == (RecordKind)14)
					{
						continue;
					}
				}
				else if (filter == 0)
				{
					if ((int)record.jmb != 0)
					{
						continue;
					}
				}
				result.Add(i);
			}
		}
		return result;
	}

	private void AppendMatches(ArrayList links, ArrayList first, ArrayList second, ArrayList third)
	{
		for (int i = 0; i < links.Count; i++)
		{
			ItemLink link = (ItemLink)links[i];
			short index = (short)link.jnf();
			if (index == -2 || index == 254)
			{
				// Links with index -2 or 254 are routed by asil at level asim.
				if (asil == (LayoutMode)1)
				{
					InsertRecord(asim, link, first);
				}
				else if (asil == (LayoutMode)2)
				{
					InsertRecord(asim, link, second);
				}
				continue;
			}
			// Kinds other than 1, 2 and 4 are skipped.
			LayoutMode kind = asie.Records().apmg((int)index).qct;
			if (kind == (LayoutMode)1)
			{
				InsertRecord(asie.Records().apmg((int)index).qdx(), link, first);
			}
			else if (kind == (LayoutMode)2)
			{
				InsertRecord(asie.Records().apmg((int)index).qdx(), link, second);
			}
			else if (kind == (LayoutMode)4)
			{
				InsertRecord(asie.Records().apmg((int)index).qdx(), link, third);
			}
		}
	}

	/// <summary>
	/// Inserts before the first entry with a higher level, so equal levels keep arrival order. With
	/// levels [1, 3], level 2 goes to position 1 and level 3 is appended.
	/// </summary>
	private void InsertRecord(int level, ItemLink link, ArrayList list)
	{
		bool inserted = false;
		for (int i = 0; i < list.Count; i++)
		{
			ItemLink current = (ItemLink)list[i];
			int currentLevel = 0;
			short index = (short)current.jnf();
			if (index == -2 || index == 254)
			{
				currentLevel = asim;
			}
			else
			{
				currentLevel = asie.Records().apmg((int)index).qdx();
			}
			if (level < currentLevel)
			{
				list.Insert(i, link);
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			list.Add(link);
		}
	}

	private object ReplaceNullWithDefault(object value)
	{
		if (value == null)
		{
			// Null is replaced by the value from RecordTableEnumerator.b; any other value passes
			// through unchanged.
			return RecordTableEnumerator.b("", 8);
		}
		return value;
	}
}
