/*
 * Evaluates item nodes against records and reorders or prunes node child lists from the results.
 * ResolveNode does the evaluation for the whole class. It either loads an expression from a
 * record's stored bytes through LoadFromBytes, or matches items through RecordMatcher and wraps
 * the matches with RecordFactory2. PruneEntries and RewriteChildren pass each child through
 * ResolveNode and NormalizeEmpty, then drop or reorder children.
 */
using System;
using System.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// The first pass keeps each child's resolved value under its qbw key when the value is
	/// non-null and range.afrl returns false for it. The second pass removes every other child,
	/// first setting qbu on its ChildEntry items.
	/// </summary>
	private void PruneEntries(Record2 record, ItemNode node, RangeAddress range)
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < node.qby.Count; i++)
		{
			ItemNode child = (ItemNode)node.qby[i];
			object value = ResolveNode(child.qbv, null, child.qbx, true, record, i, null);
			value = NormalizeEmpty(value);
			if (value != null && !range.afrl(value))
			{
				// Hashtable.Add throws if two kept children share a qbw key.
				hashtable.Add(child.qbw, value);
			}
		}
		for (int j = 0; j < node.qby.Count; j++)
		{
			ItemNode item = (ItemNode)node.qby[j];
			if (hashtable.ContainsKey(item.qbw))
			{
				continue;
			}
			if (item.qbx != null)
			{
				for (int k = 0; k < item.qbx.Count; k++)
				{
					ChildEntry entry = (ChildEntry)item.qbx[k];
					entry.qbu = true;
				}
			}
			// Stepping j back keeps the child that shifted into slot j from being skipped.
			node.qby.RemoveAt(j--);
		}
	}

	/// <summary>
	/// Builds one [qdk, nwo] pair for each tertiary record whose qfb is a valid index into its qdd
	/// list. A negative count makes the method count those records first; otherwise count is taken
	/// as the array size.
	/// </summary>
	private int[][] BuildIndexTable(int count)
	{
		if (count < 0)
		{
			count = 0;
			for (int i = 0; i < asie.Tertiary().apmf(); i++)
			{
				Record2 record = asie.Tertiary().apmg(i);
				if (record.qfb() >= 0 && record.qfb() < record.qdd().qcg())
				{
					count++;
				}
			}
		}
		// A count of zero, whether given or counted, yields null rather than an empty array.
		if (count == 0)
		{
			return null;
		}
		int[][] array = new int[count][];
		// From here on, count is reused as the write index into the array.
		count = 0;
		for (int j = 0; j < asie.Tertiary().apmf(); j++)
		{
			Record2 record = asie.Tertiary().apmg(j);
			// This filter matches the counting loop above, so both conditions must stay
			// aligned for the array size to hold.
			if (record.qfb() < 0 || record.qfb() >= record.qdd().qcg())
			{
				continue;
			}
			CellEntry2 entry = record.qdd().qcf((int)record.qfb());
			array[count] = new int[2];
			array[count][0] = record.qcr.qdk();
			array[count][1] = entry.nwo();
			count++;
		}
		return array;
	}

	internal object ResolveList(ArrayList items, bool flag, CellRecord2 first, CellRecord2 second)
	{
		return null;
	}

	internal object BuildResult(int index)
	{
		// A missing albg or an out-of-range slot index returns null before any lookup, and so do
		// the apgn and list checks below.
		if (asie.Block.albg == null || index >= asie.Block.albg.apgy.Count)
		{
			return null;
		}
		SlotRef slot = (SlotRef)asie.Block.albg.apgy[index];
		if (slot.apgn >= asie.Block.alan.Count)
		{
			return null;
		}
		BindingRef binding = (BindingRef)asie.Block.alan[(int)slot.apgn];
		if (RowEntries == null || Cells == null)
		{
			return null;
		}
		CellRecord2 rowEntry = (CellRecord2)RowEntries[asjd];
		CellRecord2 cell = (CellRecord2)Cells[binding.aphb];
		// Non-Row records filter against the slot's bound cell using Primary, while Row records
		// filter against the row entry itself using Secondary. The bool passed is whether asil
		// equals the mode of that branch.
		ArrayList entries = (asie.Records().apmg((int)slot.apgn).qct != LayoutMode.Row) ? FilterEntries(rowEntry.jmc, cell, asil == LayoutMode.Column, asie.Primary()) : FilterEntries(rowEntry.jmc, rowEntry, asil == LayoutMode.Row, asie.Secondary());
		int count = 0;
		bool flag = false;
		Record2 sheet = asie.Records().apmg(binding.apih());
		ArrayList matches = RecordMatcher.avrs(entries, false, sheet, asik, sheet.qey(), asie.Block, 0, null, out count, out flag);
		return RecordFactory2.aepz(sheet.qey(), count, matches, flag);
	}

	internal object LoadFromBytes(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		ExpressionNode expression = asif.afql().stk().lve(null, data, 0);
		if (expression == null)
		{
			return null;
		}
		LayoutInfo layout = new LayoutInfo(asif.afql().ssf());
		return layout.ajmh(expression, null);
	}

	internal object ResolveNode(CellEntry2 entry, CellEntry2 other, ArrayList items, bool flag, Record2 record, int index, CellRecord2 context)
	{
		if (record.qdr() && items.Count != 0)
		{
			// This renderer is registered with afql only around LoadFromBytes and cleared
			// afterwards, while isResolving is left set.
			isResolving = true;
			asif.afql().srm(this);
			object result = LoadFromBytes(record.qcr.qco.apgx);
			asif.afql().srm(null);
			return result;
		}
		int count = 0;
		bool matched = false;
		ArrayList matches = RecordMatcher.avrs(items, flag, record, asik, record.qey(), asie.Block, index, context, out count, out matched);
		return RecordFactory2.aepz(record.qey(), count, matches, matched);
	}

	internal object EmptyLookup(int index)
	{
		return null;
	}

	/// <summary>
	/// Resolves each child against the fallback record at qex and gives IndexMap the value with its
	/// original position, then rebuilds qby in the order akzm returns. An out-of-range qex leaves
	/// the children untouched.
	/// </summary>
	private void RewriteChildren(ItemNode node, CellList list, int index)
	{
		Record2 record = list.apmg(index);
		int target = record.qex();
		if (target >= asie.Fallback().apmf() || target < 0)
		{
			return;
		}
		Record2 fallback = asie.Fallback().apmg(target);
		IndexMap map = new IndexMap(true, record.qeb());
		for (int i = 0; i < node.qby.Count; i++)
		{
			ItemNode child = (ItemNode)node.qby[i];
			object value = ResolveNode(child.qbv, null, child.qbx, true, fallback, i, null);
			value = NormalizeEmpty(value);
			map.akzl(value, i);
		}
		int[] order = map.akzm();
		ArrayList arrayList = new ArrayList();
		for (int j = 0; j < order.Length; j++)
		{
			arrayList.Add(node.qby[order[j]]);
		}
		node.qby = arrayList;
	}

	private bool NeedsExpansion(CellList list)
	{
		if (list.apmf() <= 1)
		{
			return false;
		}
		Record2 last = list.apmg(list.apmf() - 1);
		// A last record that is the current cell blocks expansion only while Fallback holds more
		// than one record.
		if (asie.Fallback().apmf() > 1 && (object)last == (object)asie.CurrentCell())
		{
			return false;
		}
		if (last.qdf(RecordFlags2.Collapsed))
		{
			return false;
		}
		if (last.qdf(RecordFlags2.Hidden))
		{
			return false;
		}
		return true;
	}

	static SheetRenderer()
	{
		DefaultLimit = 50;
	}
}
