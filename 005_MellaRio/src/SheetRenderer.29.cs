internal partial class SheetRenderer
{
	static SheetRenderer()
	{
		// Static field atrb starts at 50 before any renderer instance exists.
		atrb = 50;
	}

	/// <summary>
	/// Drops children whose aggregated value for entry is null or excluded by model, marking their
	/// items hidden; survivors keep their original order.
	/// </summary>
	private void PruneEntries(CellEntry3 entry, DimensionIndex node, SheetRangeModel model)
	{
		// Evaluation and removal are separate passes so that the index i passed to EvaluateNode
		// matches each child's original position.
		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
		for (int i = 0; i < node.Children.Count; i++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[i];
			object value = EvaluateNode(child.Reference, null, child.Items, true, entry, i, null);
			value = UnwrapValue(value);
			if (value != null && !model.IsExcluded(value))
			{
				// Hashtable.Add throws if two children share a key.
				hashtable.Add(child.Key, value);
			}
		}
		for (int j = 0; j < node.Children.Count; j++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[j];
			if (hashtable.ContainsKey(child.Key))
			{
				continue;
			}
			if (child.Items != null)
			{
				for (int k = 0; k < child.Items.Count; k++)
				{
					ChildEntry childEntry = (ChildEntry)child.Items[k];
					childEntry.Hidden = true;
				}
			}
			// Decrementing j makes the next child, which slides into slot j, get checked rather
			// than skipped.
			node.Children.RemoveAt(j--);
		}
	}

	/// <summary>
	/// Builds one [field index, selected reference index] pair per summary whose SelectedIndex is
	/// in range. A negative count triggers a prescan to size the array. For example, summaries with
	/// SelectedIndex 1 of 3 references and -1 give count 1 and one pair.
	/// </summary>
	private int[][] BuildIndexPairs(int count)
	{
		if (count < 0)
		{
			count = 0;
			for (int i = 0; i < context.Summaries().Count(); i++)
			{
				CellEntry3 entry = context.Summaries().ItemAt(i);
				if (entry.SelectedIndex() >= 0 && entry.SelectedIndex() < entry.References().Count())
				{
					count++;
				}
			}
		}
		// With no usable selection the result is null, not an empty array.
		if (count == 0)
		{
			return null;
		}
		int[][] array = new int[count][];
		count = 0;
		for (int j = 0; j < context.Summaries().Count(); j++)
		{
			CellEntry3 entry = context.Summaries().ItemAt(j);
			if (entry.SelectedIndex() < 0 || entry.SelectedIndex() >= entry.References().Count())
			{
				continue;
			}
			CellReference2 reference = entry.References().ItemAt(entry.SelectedIndex());
			array[count] = new int[2]
			{
				entry.Field.Index(),
				reference.Index()
			};
			count++;
		}
		return array;
	}

	internal object CreateEmptyResult(System.Collections.ArrayList values, bool flag, CacheField first, CacheField second)
	{
		return null;
	}

	/// <summary>
	/// Aggregates the values behind value-table row index with its entry's function. It returns
	/// null if the table, row, format or caches atro/atrp are missing.
	/// </summary>
	internal object ResolveItem(int index)
	{
		if (context.Link.ValueTable == null)
		{
			return null;
		}
		if (index >= context.Link.ValueTable.Rows.Count)
		{
			return null;
		}
		FieldInfo2 fieldInfo = (FieldInfo2)context.Link.ValueTable.Rows[index];
		// FormatIndex is unsigned, so the count is cast to uint for the bounds check.
		if (fieldInfo.FormatIndex >= (uint)context.Link.Formats.Count)
		{
			return null;
		}
		ChartFormat2 format = (ChartFormat2)context.Link.Formats[(int)fieldInfo.FormatIndex];
		if (atro == null || atrp == null)
		{
			return null;
		}
		CacheField rowField = (CacheField)atro[atre];
		CacheField columnField = (CacheField)atrp[format.FieldIndex];
		System.Collections.ArrayList allSelectedFilteredItems;
		// Column-axis formats filter against rowField and footers, others against columnField and
		// headers; both draw from rowField.Values.
		if (context.Entries().ItemAt((int)fieldInfo.FormatIndex).Axis == ContentKind2.Col)
		{
			allSelectedFilteredItems = SelectMatches(rowField.Values, rowField, mode == ContentKind2.Col, context.Footers());
		}
		else
		{
			allSelectedFilteredItems = SelectMatches(rowField.Values, columnField, mode == ContentKind2.Row, context.Headers());
		}
		int count = 0;
		bool flag = false;
		CellEntry3 entry = context.Entries().ItemAt(format.EntryIndex());
		System.Collections.ArrayList array = ValueHelper.ConvertValues(allSelectedFilteredItems, false, entry, visitedFlags, entry.Function(), context.Link, 0, null, out count, out flag);
		return Statistics.Aggregate(entry.Function(), count, array, flag);
	}

	/// <summary>
	/// Parses formula bytes from offset 0 and evaluates the resulting node; null data or a null
	/// parse result yields null.
	/// </summary>
	internal object Deserialize(byte[] data)
	{
		RecordNode node = null;
		if (data != null)
		{
			node = CellLookup.Book().FormulaParser().Parse(null, data, 0);
		}
		if (node != null)
		{
			ArrayFormulaBuilder builder = new ArrayFormulaBuilder(CellLookup.Book().Settings());
			return builder.Evaluate(node, null);
		}
		return null;
	}

	/// <summary>
	/// Entries with a formula evaluate that formula when items exist; all other cases, including
	/// empty items, aggregate the items directly.
	/// </summary>
	internal object EvaluateNode(CellReference2 reference, CellReference2 parentReference, System.Collections.ArrayList items, bool isRow, CellEntry3 entry, int index, CacheField field)
	{
		if (entry.HasFormula() && items.Count != 0)
		{
			atrd = true;
			// This renderer is registered as the book's evaluator only for the duration of this
			// one formula evaluation.
			CellLookup.Book().SetEvaluator(this);
			object value = Deserialize(entry.Field.Source.FormulaData);
			CellLookup.Book().SetEvaluator(null);
			return value;
		}
		int count = 0;
		bool clearSyncStatus = false;
		System.Collections.ArrayList array = ValueHelper.ConvertValues(items, isRow, entry, visitedFlags, entry.Function(), context.Link, index, field, out count, out clearSyncStatus);
		return Statistics.Aggregate(entry.Function(), count, array, clearSyncStatus);
	}

	internal object CreatePlaceholder(int index)
	{
		return null;
	}

	/// <summary>
	/// Reorders node's children by their aggregated value under the group that entry.SortIndex
	/// selects, using entry's sort order. An out-of-range index leaves the order unchanged.
	/// </summary>
	private void ExpandChildren(DimensionIndex node, EntryList entries, int position)
	{
		CellEntry3 entry = entries.ItemAt(position);
		int groupIndex = entry.SortIndex();
		if (groupIndex >= context.Groups().Count() || groupIndex < 0)
		{
			return;
		}
		CellEntry3 group = context.Groups().ItemAt(groupIndex);
		Layout2 layout = new Layout2(true, entry.SortOrder());
		for (int j = 0; j < node.Children.Count; j++)
		{
			DimensionIndex child = (DimensionIndex)node.Children[j];
			object value = EvaluateNode(child.Reference, null, child.Items, true, group, j, null);
			value = UnwrapValue(value);
			// The child position j is stored with each value so that GetOrder can return a
			// permutation of positions.
			layout.Add(value, j);
		}
		int[] array = layout.GetOrder();
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int k = 0; k < array.Length; k++)
		{
			arrayList.Add(node.Children[array[k]]);
		}
		node.Children = arrayList;
	}

	/// <summary>
	/// Returns true only when there are at least two entries and the last one is not the default
	/// entry (with several groups) and has neither a right nor a left edge.
	/// </summary>
	private bool ShouldSkipSegment(EntryList entries)
	{
		if (entries.Count() <= 1)
		{
			return false;
		}
		CellEntry3 last = entries.ItemAt(entries.Count() - 1);
		if (context.Groups().Count() > 1 && last == context.Default())
		{
			return false;
		}
		if (last.HasEdge(BorderEdges2.Right))
		{
			return false;
		}
		if (last.HasEdge(BorderEdges2.Left))
		{
			return false;
		}
		return true;
	}
}
