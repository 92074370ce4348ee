/*
 * Builds row and column trees of DimensionIndex nodes over the rows in ExtraItems, then writes
 * summary cells and clears the output block. BuildRoots seeds one root from the header fields and
 * another from the footer fields, each holding ExtraItems. BuildNodes then gives each node one
 * child per field item that has matching rows, and recurses one field level at a time. The atrs
 * and atrt index tables come from BuildIndexTables and CollectIndexes and set the child order for
 * auto-sorted fields. AttachChildren trims children to a top or bottom count and marks the rows of
 * dropped children as excluded.
 */
using System.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Each child gets its own row list, narrowed from node.Items, so deeper levels only see rows
	/// already matched above them.
	/// </summary>
	private void BuildNodes(DimensionIndex node, EntryList fields, int level, bool hasSecondAxis)
	{
		CellEntry3 field = fields.ItemAt(level);
		ElementList items = field.Items();
		bool showAllItems = field.ShowAllItems();
		int[] order = null;

		if (field.IsAutoSort())
		{
			// This rebuilds the tables for every auto-sorted header and footer with SortField -1,
			// not just for this field.
			BuildIndexTables();
			if (field.SortField() == -1)
			{
				if (fields.CurrentLevel() != (ContentKind2)1)
				{
					if (atrs != null)
					{
						order = atrs[level];
					}
				}
				else if (atrt != null)
				{
					order = atrt[level];
				}
			}
		}

		for (int index = 0; index < items.Count(); index++)
		{
			// The order array maps loop position to item index; with order {2,0,1}, item 2 becomes
			// the first child.
			int position = order == null ? index : order[index];
			CellReference2 item = items.ItemAt(position);

			// These items keep the parent's full row list without any filtering by value.
			if (showAllItems || item.IsCalculated())
			{
				DimensionIndex child = new DimensionIndex();
				node.Children.Add(child);
				child.Item = item;
				child.Index = position;
				child.Items = node.Items;
			}
			else if (item.IsCalculated())
			{
				DimensionIndex child = new DimensionIndex();
				node.Children.Add(child);
				child.Item = item;
				child.Index = position;
				child.Items = ExtraItems;
			}
			else if (field.GroupInfo != null && field.GroupInfo.Range != null)
			{
				int baseField = field.GroupInfo.Range.BaseField;
				ArrayList values;
				// For a grouped range, the group's values are gathered first, and then the rows
				// whose base field equals any of those values are joined into one list.
				if (field.GroupInfo.DiscreteItems == null || field.GroupInfo.DiscreteItems.Count == 0)
				{
					values = ComputeTransitionDates(index, field, item, baseField);
				}
				else
				{
					values = CollectMatchingIndexes(index, field, item);
				}

				ArrayList rows = new ArrayList();
				for (int k = 0; k < values.Count; k++)
				{
					int value = (int)values[k];
					// With a negative base field no value matches, so rows stays empty and no
					// child is created.
					if (baseField < 0)
					{
						continue;
					}
					ArrayList matches = CollectIndexMatches(node.Items, baseField, value);
					if (matches != null && matches.Count != 0)
					{
						rows.AddRange(matches);
					}
				}

				if (rows.Count != 0)
				{
					DimensionIndex child = new DimensionIndex();
					node.Children.Add(child);
					child.Item = item;
					child.Index = position;
					child.Items = rows;
				}
			}
			else
			{
				int valueIndex = item.ValueIndex();
				int sourceIndex = field.SourceField.FieldIndex();
				// A plain item gets a child only when at least one parent row holds its value in
				// the source field.
				if (sourceIndex >= 0)
				{
					ArrayList matches = CollectIndexMatches(node.Items, sourceIndex, valueIndex);
					if (matches != null && matches.Count != 0)
					{
						DimensionIndex child = new DimensionIndex();
						node.Children.Add(child);
						child.Item = item;
						child.Index = position;
						child.Items = matches;
					}
				}
			}
		}

		if (field.IsAutoShow())
		{
			// The values of the auto-show field rank the children, and only the top or bottom
			// AutoShowCount of them stay.
			CellEntry3 autoShowField = context.Groups().ItemAt(field.AutoShowIndex());
			AttachChildren(autoShowField, node, field.IsTopAutoShow(), field.AutoShowCount());
		}

		if (context.Palette() != null && context.Palette().Count > 0)
		{
			for (int i = 0; i < context.Palette().Count; i++)
			{
				SheetCursor cursor = context.Palette().ItemAt(i);
				int fieldPosition = cursor.position;
				int groupIndex = cursor.Length();
				if (context.Groups().Count() == 0)
				{
					continue;
				}
				CellEntry3 target = context.Groups().ItemAt(groupIndex);
				SheetRangeModel range = cursor.Cursor();
				if (fieldPosition != field.FieldIndex())
				{
					continue;
				}

				// For these two cursor kinds, the first format entry of kind 5 gives the direction
				// and count. A percent count is taken of ExtraItems.Count with integer division
				// and a floor of 1: 10 percent of 35 rows gives 350/100 = 3, and 2 percent of 20
				// gives 0, which becomes 1.
				if (cursor.parent == (RowNode)14 || cursor.parent == (RowNode)43)
				{
					CellList formats = range.FormatStore();
					for (int k = 0; k < formats.Count; k++)
					{
						CellEntry4 entry = formats.ItemAt(k);
						if (entry.Kind() != (ChartType)5)
						{
							continue;
						}
						SheetOptions options = (SheetOptions)entry.Settings();
						bool top = options.IsVisible();
						bool percent = options.IsLocked();
						int count = options.Order();
						if (percent)
						{
							count = count * ExtraItems.Count / 100;
							if (count == 0)
							{
								count = 1;
							}
						}
						AttachChildren(target, node, top, count);
						break;
					}
				}
				else if (CellHelper.IsLabelFilter(cursor.parent))
				{
					PruneEntries(target, node, range);
				}
			}
		}

		for (int i = 0; i < node.Children.Count; i++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[i];
			// Recursion stops at hidden items, at children without rows, and at the last field
			// level.
			if (child.Item.IsHidden() || child.Items == null || level + 1 == fields.Count())
			{
				continue;
			}
			BuildNodes(child, fields, level + 1, hasSecondAxis);
		}

		// When footers also exist, a header node that has children drops its row list, so only
		// childless header nodes keep rows.
		if (hasSecondAxis && node.Children.Count > 0)
		{
			node.Items = null;
		}
	}

	private void WriteCells()
	{
		Cell4 cell = null;
		// Revision is reused as the summary count and also fixes where the summary rows start.
		context.Revision = context.Summaries().Count();
		if (context.Revision > 0)
		{
			// With BaseRow 10 and 2 summaries, the summaries go to rows 7 and 8, in column EndRow
			// + 1.
			int firstRow = context.BaseRow - context.Revision - 1;
			for (int i = 0; i < context.Revision; i++)
			{
				CellEntry3 summary = context.Summaries().ItemAt(i);
				if (summary.SelectedItem() == 32765)
				{
					continue;
				}
				// When multiple selection is off, or exactly one item is not active, the selected
				// item's value is written; the multiple-selection branch writes a fixed text
				// instead.
				if (!summary.AllowsMultiple() || summary.Items().Count() - summary.Items().CountActive() == 1)
				{
					cell = CellLookup.GetCell(firstRow + i, context.EndRow + 1);
					cell.SetValue(summary.Items().ItemAt((int)summary.SelectedItem()).GetValue());
				}
				else if (summary.AllowsMultiple())
				{
					cell = CellLookup.GetCell(firstRow + i, context.EndRow + 1);
					cell.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				}
			}
		}

		for (int row = context.BaseRow; row <= context.BottomRow; row++)
		{
			for (int column = context.EndRow; column <= context.StartColumn; column++)
			{
				cell = CellLookup.GetCell(row, column);
				if (cell != null)
				{
					// The position is reset before the contents are cleared, for every existing
					// cell in the block.
					cell.SetPosition(-1);
					cell.Clear();
				}
			}
		}
	}

	private void BuildIndexTables()
	{
		for (int i = 0; i < context.Headers().Count(); i++)
		{
			CellEntry3 header = context.Headers().ItemAt(i);
			if (!header.IsAutoSort() || header.SortField() != -1)
			{
				continue;
			}
			if (atrs == null)
			{
				// Both tables are created once, sized by visitedFlags.Length and indexed by the
				// field's position in the headers or footers.
				atrs = new int[visitedFlags.Length][];
			}
			atrs[i] = CollectIndexes(header);
		}

		for (int i = 0; i < context.Footers().Count(); i++)
		{
			CellEntry3 footer = context.Footers().ItemAt(i);
			if (!footer.IsAutoSort() || footer.SortField() != -1)
			{
				continue;
			}
			if (atrt == null)
			{
				atrt = new int[visitedFlags.Length][];
			}
			atrt[i] = CollectIndexes(footer);
		}
	}

	private void BuildRoots()
	{
		if (context.Headers().Count() != 0)
		{
			columnRoot = new DimensionIndex();
			columnRoot.Items = ExtraItems;
			BuildNodes(columnRoot, context.Headers(), 0, context.Footers().Count() != 0);
			columnRoot.Items = null;
		}

		if (context.Footers().Count() != 0)
		{
			columnIndex = new DimensionIndex();
			columnIndex.Items = ExtraItems;
			BuildNodes(columnIndex, context.Footers(), 0, false);
			columnIndex.Items = null;
		}
	}

	private int[] CollectIndexes(CellEntry3 field)
	{
		// For these two field indexes no order is built, so BuildNodes falls back to natural item
		// order.
		if (field.FieldIndex() == -2 || field.FieldIndex() == 65534)
		{
			return null;
		}

		bool descending = field.IsDescending();
		int[] result = new int[field.Items().Count()];
		SortedList sorted = new SortedList((IComparer)new ItemComparer(descending));
		int emptyIndex = -1;
		ElementList items = field.Items();
		for (int i = 0; i < items.Count(); i++)
		{
			CellReference2 item = items.ItemAt(i);
			if (item.GetValue() != null)
			{
				sorted.Add(item.GetValue(), i);
			}
			else if (item.Parent == null)
			{
				emptyIndex = i;
			}
		}

		int count = 0;
		// A null-valued item without a parent goes first when ascending and last when descending.
		// With values {"b", null, "a"} ascending, the result is {1, 2, 0}.
		if (!descending && emptyIndex >= 0)
		{
			result[count++] = emptyIndex;
		}
		foreach (object index in sorted.Values)
		{
			result[count++] = (int)index;
		}
		if (descending && emptyIndex >= 0)
		{
			result[count++] = emptyIndex;
		}
		return result;
	}

	private void AttachChildren(CellEntry3 field, DimensionIndex node, bool top, int count)
	{
		ValueBuckets buckets = new ValueBuckets(top, count);
		for (int i = 0; i < node.Children.Count; i++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[i];
			// Each child is evaluated against its own rows with the given field, and the bucket is
			// keyed by the child's item index.
			object value = EvaluateNode(child.Item, null, child.Items, true, field, i, null);
			value = UnwrapValue(value);
			buckets.AddValue(value, child.Index);
		}

		Hashtable kept = buckets.ToHashtable();
		for (int i = 0; i < node.Children.Count; i++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[i];
			if (kept[child.Index] != null)
			{
				continue;
			}
			if (child.Items != null)
			{
				for (int k = 0; k < child.Items.Count; k++)
				{
					ChildEntry entry = (ChildEntry)child.Items[k];
					entry.IsExcluded = true;
				}
			}
			// The i-- step keeps the loop on the child that shifts into the freed slot.
			node.Children.RemoveAt(i--);
		}
	}
}
