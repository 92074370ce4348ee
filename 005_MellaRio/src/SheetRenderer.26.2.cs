/*
 * Builds the row and column item trees from PendingRecords and lays out the output area.
 * BuildRootNodes starts each tree, and BuildNodes adds one child per field item that owns matching
 * entries, applies ranking and filter rules, and then recurses into the next field. Sorted
 * visiting orders come from BuildIndexTables through CollectSortedRows and are kept in rowIndexes
 * and asjs. FillNodeValues trims a node's children to a ranked subset. BuildColumnCells writes the
 * captions of the tertiary fields and resets every cell of the output rectangle.
 */
using System;
using System.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Builds the item tree of one field level and recurses into the next level.
	/// </summary>
	/// <param name="parent">Node that receives the items of this level.</param>
	/// <param name="fields">Fields of the row or column area.</param>
	/// <param name="level">Index of the field in the area.</param>
	/// <param name="clearEntries">Whether the entries of the node are released afterwards.</param>
	private void BuildNodes(ItemNode parent, CellList fields, int level, bool clearEntries)
	{
		Record2 field = fields.apmg(level);
		CacheLoader items = field.qdd();
		bool keepAll = field.qdt();
		int[] order = null;

		// Sorted order is used only when qet() is true and qev() is -1; otherwise the items are
		// visited in their stored order.
		if (field.qet())
		{
			BuildIndexTables();
			if (field.qev() == -1)
			{
				if (fields.apmg() == LayoutMode.Column)
				{
					if (asjs != null)
						order = asjs[level];
				}
				else if (rowIndexes != null)
				{
					order = rowIndexes[level];
				}
			}
		}

		for (int index = 0; index < items.qcg(); index++)
		{
			// order maps the visit index to an item index, so qbw keeps the item's own index even
			// when the items are visited sorted.
			CellEntry2 entry = order == null ? items.qcf(index) : items.qcf(order[index]);
			int position = order == null ? index : order[index];

			// These nodes share the parent's entry list reference unfiltered instead of a matching
			// subset.
			if (keepAll || entry.nwq())
			{
				ItemNode node = new ItemNode();
				parent.qby.Add(node);
				node.qbv = entry;
				node.qbw = position;
				node.qbx = parent.qbx;
				continue;
			}

			if (field.qco != null && field.qco.aphc != null)
			{
				ArrayList matches;
				int column = field.qco.aphc.emh;
				if (field.qco.apgv != null && field.qco.apgv.Count != 0)
					matches = CollectMatchingIndices(index, field, entry);
				else
					matches = CollectDateMatches(index, field, entry, column);

				ArrayList collected = new ArrayList();
				for (int k = 0; k < matches.Count; k++)
				{
					int value = (int)matches[k];
					// A negative column skips every match, so collected stays empty and no node is
					// added.
					if (column < 0)
						continue;
					ArrayList found = CollectMatchingEntries(parent.qbx, column, value);
					if (found != null && found.Count != 0)
						collected.AddRange(found);
				}

				// Only items with at least one matching entry get a node, so empty items drop out
				// of the tree.
				if (collected.Count != 0)
				{
					ItemNode node = new ItemNode();
					parent.qby.Add(node);
					node.qbv = entry;
					node.qbw = position;
					node.qbx = collected;
				}
			}
			else
			{
				int key = entry.nwo();
				int dataColumn = field.qcr.qdk();
				if (dataColumn >= 0)
				{
					ArrayList found = CollectMatchingEntries(parent.qbx, dataColumn, key);
					if (found != null && found.Count != 0)
					{
						ItemNode node = new ItemNode();
						parent.qby.Add(node);
						node.qbv = entry;
						node.qbw = position;
						node.qbx = found;
					}
				}
			}
		}

		if (field.qeh())
		{
			int fallbackIndex = field.qex();
			Record2 fallback = asie.Fallback().apmg(fallbackIndex);
			FillNodeValues(fallback, parent, field.qdw(), field.qew());
		}

		if (asie.Notes() != null && asie.Notes().Count > 0)
		{
			for (int n = 0; n < asie.Notes().Count; n++)
			{
				SharedFormula filter = asie.Notes().acky(n);
				int fieldIndex = filter.avqs;
				int measureIndex = filter.avri();
				// This guard keeps the apmg lookup from running on a Fallback list that has no
				// fields.
				if (asie.Fallback().apmf() == 0)
					continue;

				Record2 target = asie.Fallback().apmg(measureIndex);
				RangeAddress range = filter.avrc();
				if (fieldIndex != field.qdk())
					continue;

				if (filter.avqt == spr5020.Percent || filter.avqt == spr5020.Count)
				{
					spr2757 conditions = range.afrp();
					for (int k = 0; k < conditions.Count; k++)
					{
						spr2962 condition = conditions.aqbn(k);
						if (condition.aqca() != spr436.Top10)
							continue;

						PlayerState top = (PlayerState)condition.aqbz();
						bool ascending = top.hck();
						bool percent = top.hcm();
						int count = top.hcj();
						if (percent)
						{
							// The multiplication runs before the integer division. For example, 10
							// percent of 250 records gives 25, while 10 percent of 5 records gives
							// 0, which is raised to 1.
							count = count * PendingRecords.Count / 100;
							if (count == 0)
								count = 1;
						}
						FillNodeValues(target, parent, ascending, count);
						// Only the first Top10 condition of a filter is applied.
						break;
					}
				}
				else if (FormulaHelper.fxg(filter.avqt))
				{
					PruneEntries(target, parent, range);
				}
			}
		}

		for (int k = 0; k < parent.qby.Count; k++)
		{
			ItemNode child = (ItemNode)parent.qby[k];
			// Recursion stops at the last field level, at children without entries, and at
			// children whose entry reports nwp().
			if (child.qbv.nwp() || child.qbx == null || level + 1 == fields.apmf())
				continue;
			BuildNodes(child, fields, level + 1, clearEntries);
		}

		// Leaf nodes keep their lists. A parent drops its entries only after its children have
		// taken their own subsets.
		if (clearEntries && parent.qby.Count > 0)
			parent.qbx = null;
	}

	/// <summary>
	/// Writes the captions of the page fields and resets the cells of the output area.
	/// </summary>
	private void BuildColumnCells()
	{
		Cell cell = null;
		asie.LastIndex2 = asie.Tertiary().apmf();

		if (asie.LastIndex2 > 0)
		{
			// Captions end one column left of Left, in row Top + 1. For example, Left = 5 with two
			// fields uses columns 2 and 3.
			int startColumn = asie.Left - asie.LastIndex2 - 1;
			for (int k = 0; k < asie.LastIndex2; k++)
			{
				Record2 field = asie.Tertiary().apmg(k);
				if (field.qfb() == 32765)
					continue;

				cell = asif.afoy(startColumn + k, asie.Top + 1);
				// The item selected by qfb() is shown as text when qen() is false or when qcg()
				// minus qcf() is 1.
				if (!field.qen() || field.qdd().qcg() - field.qdd().qcf() == 1)
					cell.tqf(field.qdd().qcf((int)field.qfb()).nww());
				else
					cell.tpy(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
			}
		}

		for (int column = asie.Left; column <= asie.Right; column++)
		{
			for (int row = asie.Top; row <= asie.Bottom; row++)
			{
				cell = asif.afoy(column, row);
				if (cell != null)
				{
					// Both bounds of the rectangle are inclusive, and positions that return a null
					// cell are skipped.
					cell.tpx(-1);
					cell.tqd();
				}
			}
		}
	}

	/// <summary>
	/// Builds the sorted item orders of the row and column fields.
	/// </summary>
	private void BuildIndexTables()
	{
		for (int k = 0; k < asie.Primary().apmf(); k++)
		{
			Record2 field = asie.Primary().apmg(k);
			if (!field.qet() || field.qev() != -1)
				continue;
			// Both tables are created on first need and indexed by field position. Slots of
			// unsorted fields stay null, and BuildNodes treats null as stored order.
			if (rowIndexes == null)
				rowIndexes = new int[asik.Length][];
			rowIndexes[k] = CollectSortedRows(field);
		}

		for (int k = 0; k < asie.Secondary().apmf(); k++)
		{
			Record2 field = asie.Secondary().apmg(k);
			if (!field.qet() || field.qev() != -1)
				continue;
			if (asjs == null)
				asjs = new int[asik.Length][];
			asjs[k] = CollectSortedRows(field);
		}
	}

	/// <summary>
	/// Builds the root nodes of the row and column areas.
	/// </summary>
	private void BuildRootNodes()
	{
		if (asie.Primary().apmf() != 0)
		{
			RowTableB = new ItemNode();
			RowTableB.qbx = PendingRecords;
			// The row tree releases its intermediate entry lists only when column fields exist.
			BuildNodes(RowTableB, asie.Primary(), 0, asie.Secondary().apmf() != 0);
			RowTableB.qbx = null;
		}

		if (asie.Secondary().apmf() != 0)
		{
			asig = new ItemNode();
			asig.qbx = PendingRecords;
			BuildNodes(asig, asie.Secondary(), 0, false);
			asig.qbx = null;
		}
	}

	/// <summary>
	/// Returns the item indexes of a field in sorted order, or null if the field has no items.
	/// </summary>
	private int[] CollectSortedRows(Record2 field)
	{
		// For either of these qdk() values, no order is built and the items are visited in stored
		// order.
		if (field.qdk() == -2)
			return null;
		if (field.qdk() == 65534)
			return null;

		bool descending = field.qeb();
		int[] result = new int[field.qdd().qcg()];
		// SortedList throws on Add if its comparer reports two names as equal.
		SortedList sorted = new SortedList(new spr945(descending));
		int blankIndex = -1;
		CacheLoader items = field.qdd();

		for (int k = 0; k < items.qcg(); k++)
		{
			// When several items lack both values, only the last one is kept as the blank item.
			if (items.qcf(k).nww() != null)
				sorted.Add(items.qcf(k).nww(), k);
			else if (items.qcf(k).nwg == null)
				blankIndex = k;
		}

		int position = 0;
		// The blank item goes first when ascending and last when descending.
		if (!descending && blankIndex >= 0)
			result[position++] = blankIndex;

		IEnumerator values = sorted.Values.GetEnumerator();
		while (values.MoveNext())
			result[position++] = (int)values.Current;

		if (descending && blankIndex >= 0)
			result[position++] = blankIndex;

		return result;
	}

	/// <summary>
	/// Keeps only the top ranked child nodes and marks the entries of the removed ones.
	/// </summary>
	private void FillNodeValues(Record2 field, ItemNode parent, bool ascending, int count)
	{
		spr3311 ranking = new spr3311(ascending, count);

		for (int k = 0; k < parent.qby.Count; k++)
		{
			ItemNode node = (ItemNode)parent.qby[k];
			object value = ResolveNode(node.qbv, null, node.qbx, true, field, k, null);
			value = NormalizeEmpty(value);
			// Each child's resolved value is ranked under its item index qbw, and that index is
			// also the key of the kept table.
			ranking.vjd(value, node.qbw);
		}

		Hashtable kept = ranking.vjd();
		for (int k = 0; k < parent.qby.Count; k++)
		{
			ItemNode node = (ItemNode)parent.qby[k];
			if (kept[node.qbw] != null)
				continue;

			if (node.qbx != null)
			{
				for (int l = 0; l < node.qbx.Count; l++)
				{
					ChildEntry child = (ChildEntry)node.qbx[l];
					// Entries of a removed child are flagged through qbu rather than deleted.
					child.qbu = true;
				}
			}
			// Stepping k back keeps the child that shifts into slot k from being skipped.
			parent.qby.RemoveAt(k--);
		}
	}
}
