/*
 * Builds outline trees that split a shared item list into nested groups, one tree level per row or
 * column field, and prepares the sheet cells the trees are written over. BuildOutlineRoots starts
 * each tree from the root list atpn. BuildOutline then recursively partitions each group's items
 * by the keys of the current field, in sorted order when BuildIndexTables and GetSortedIndices
 * supply one. After a level is partitioned, AppendOutlineNodes and PruneItems drop the children
 * that value filters reject, and AppendOutlineNodes marks the dropped items as filtered.
 * ApplyRowOutlineLevels separately writes page field labels and resets the body cells.
 */
using System.Collections;

internal partial class SheetExporter
{
    /// <summary>
    /// Builds the item groups of one field level and descends into the next level.
    /// </summary>
    private void BuildOutline(ElementGroup group, ArrayPartList fields, int level, bool clearItems)
    {
        PivotField2 field = fields.GetItem(level);
        LineRange items = field.Items();
        bool showAll = field.ShowAllItems();
        // order stays null unless the field is sorted by its own items (SortSource -1). In that
        // case it comes from this level's table: columnIndexes outside Rows mode and offsets in
        // Rows mode. It can still be null if that slot was never filled.
        int[] order = null;

        if (field.IsSorted())
        {
            BuildIndexTables();
            if (field.SortSource() == -1)
            {
                if (fields.Mode() != LayoutMode.Rows)
                {
                    if (columnIndexes != null)
                    {
                        order = columnIndexes[level];
                    }
                }
                else if (offsets != null)
                {
                    order = offsets[level];
                }
            }
        }

        for (int i = 0; i < items.Count(); i++)
        {
            // With an order table, loop position i takes the i-th item in sort order, so order [1,
            // 2, 0] visits item 1 first. child.Index records that item index, while
            // FindMatchingIndices and CollectIndices receive the loop position i.
            int index = order == null ? i : order[i];
            CellRef key = items.GetItem(index);

            // Keys shown regardless of data, and grouped keys, get a child that shares the
            // parent's item list rather than a filtered subset.
            if (showAll || key.IsGrouped())
            {
                ElementGroup child = new ElementGroup();
                group.Children.Add(child);
                child.Key = key;
                child.Index = index;
                child.Items = group.Items;
                continue;
            }

            // With a source field a key can map to several positions, and parent items whose value
            // in the source column equals any of them are gathered into one child. A negative
            // column skips every position, so nothing is collected and no child is added.
            if (field.Source != null && field.Source.Field != null)
            {
                int column = field.Source.Field.ColumnIndex;
                ArrayList positions;
                if (field.Source.Matches != null && field.Source.Matches.Count != 0)
                {
                    positions = FindMatchingIndices(i, field, key);
                }
                else
                {
                    positions = CollectIndices(i, field, key, column);
                }

                ArrayList collected = new ArrayList();
                for (int j = 0; j < positions.Count; j++)
                {
                    int position = (int)positions[j];
                    if (column < 0)
                    {
                        continue;
                    }
                    ArrayList matched = CollectByValueAt(group.Items, column, position);
                    if (matched != null && matched.Count != 0)
                    {
                        collected.AddRange(matched);
                    }
                }
                // A key with no matching items adds no child, so empty groups never appear at this
                // level.
                if (collected.Count == 0)
                {
                    continue;
                }

                ElementGroup child = new ElementGroup();
                group.Children.Add(child);
                child.Key = key;
                child.Index = index;
                child.Items = collected;
            }
            else
            {
                // Without a source field, the key's own position is matched against the base
                // field's column of each parent item.
                int position = key.Position();
                int fieldIndex = field.BaseField.FieldIndex();
                if (fieldIndex < 0)
                {
                    continue;
                }
                ArrayList matched = CollectByValueAt(group.Items, fieldIndex, position);
                if (matched == null || matched.Count == 0)
                {
                    continue;
                }

                ElementGroup child = new ElementGroup();
                group.Children.Add(child);
                child.Key = key;
                child.Index = index;
                child.Items = matched;
            }
        }

        // Filters run only after every child of this level exists, because they rank or test the
        // children against each other and remove those not kept.
        if (field.HasDataRecord())
        {
            PivotField2 dataField = workbook.DataRecords().GetItem(field.DataRecordIndex());
            AppendOutlineNodes(dataField, group, field.TopFilter(), field.FilterCount());
        }

        if (workbook.GetExtensions() != null && workbook.GetExtensions().Count > 0)
        {
            for (int i = 0; i < workbook.GetExtensions().Count; i++)
            {
                CellValueReader reader = workbook.GetExtensions().GetItem(i);
                int rowNumber = reader.RowNumber;
                int sheetIndex = reader.GetSheetIndex();
                // Only readers aimed at this field apply. The empty check on data records guards
                // the GetItem(sheetIndex) call above it.
                if (workbook.DataRecords().Count() == 0)
                {
                    continue;
                }
                PivotField2 dataField = workbook.DataRecords().GetItem(sheetIndex);
                RangeEditor editor = reader.GetReader();
                if (rowNumber != field.FieldIndex())
                {
                    continue;
                }

                // A top or bottom N rule uses only the first Top10 entry and then breaks. In
                // percent mode the count is a share of the root item list: 10 percent of 25 items
                // gives 250 / 100 = 2, while 3 percent gives 0, which is raised to 1 so the count
                // is never zero.
                if (reader.CurrentRecord == EntryKind2.TopCount || reader.CurrentRecord == EntryKind2.TopSum)
                {
                    CellCollection2 cells = editor.CellList();
                    for (int k = 0; k < cells.Count; k++)
                    {
                        Cell4 entry = cells.Get(k);
                        if (entry.Kind() != ElementKind5.Top10)
                        {
                            continue;
                        }
                        CellStyleInfo info = (CellStyleInfo)entry.Data();
                        bool top = info.IsTop();
                        bool percent = info.IsPercent();
                        int count = info.Value();
                        if (percent)
                        {
                            count = count * atpn.Count / 100;
                            if (count == 0)
                            {
                                count = 1;
                            }
                        }
                        AppendOutlineNodes(dataField, group, top, count);
                        break;
                    }
                }
                else if (ValueCodec.IsValueFilter(reader.CurrentRecord))
                {
                    PruneItems(dataField, group, editor);
                }
            }
        }

        // Recursion happens after filtering, so removed children are never expanded. It stops at
        // leaf keys, at children without items and at the last field level.
        for (int i = 0; i < group.Children.Count; i++)
        {
            ElementGroup child = (ElementGroup)group.Children[i];
            if (child.Key.IsLeaf() || child.Items == null || level + 1 == fields.Count())
            {
                continue;
            }
            BuildOutline(child, fields, level + 1, clearItems);
        }

        if (clearItems)
        {
            for (int i = 0; i < group.Children.Count; i++)
            {
                group.Items = null;
            }
        }
    }

    /// <summary>
    /// Writes the page field labels and resets the cells of the table body.
    /// </summary>
    private void ApplyRowOutlineLevels()
    {
        CellValue8 cell;
        workbook.CurrentIndex = workbook.Margins().Count();
        if (workbook.CurrentIndex > 0)
        {
            // Page field labels go in the rows just above the table, one column right of EndRow.
            // With StartRow 10 and two page fields, firstRow is 7, so the labels land in rows 7
            // and 8.
            int firstRow = workbook.StartRow - workbook.CurrentIndex - 1;
            for (int i = 0; i < workbook.CurrentIndex; i++)
            {
                PivotField2 pageField = workbook.Margins().GetItem(i);
                // A page field whose selected item is 32765 is skipped, and its cell keeps
                // whatever it holds.
                if (pageField.SelectedItem() == 32765)
                {
                    continue;
                }
                cell = atpk.GetCell(firstRow + i, workbook.EndRow + 1);
                // The label is left empty when several items can be selected and the visible count
                // (total minus hidden) is not exactly one. Otherwise the selected item's value is
                // written.
                if (pageField.HasMultipleSelection()
                    && pageField.Items().Count() - pageField.Items().HiddenCount() != 1)
                {
                    cell.SetText("");
                }
                else
                {
                    cell.Seek(pageField.Items().GetItem((int)pageField.SelectedItem()).Value());
                }
            }
        }

        // Every existing cell of the body rectangle gets status -1 and is refreshed; positions
        // that have no cell are skipped.
        for (int row = workbook.StartRow; row <= workbook.ColumnLeft; row++)
        {
            for (int column = workbook.EndRow; column <= workbook.EndColumn; column++)
            {
                cell = atpk.GetCell(row, column);
                if (cell != null)
                {
                    cell.SetStatus(-1);
                    cell.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Builds the sorted item orders of the row and column fields.
    /// </summary>
    private void BuildIndexTables()
    {
        // Tables are created lazily with atpp.Length slots and filled only at the positions of
        // fields sorted by their own items. The other slots stay null, and BuildOutline visits
        // those fields in item order. Header orders go to columnIndexes and footer orders to
        // offsets.
        for (int i = 0; i < workbook.Headers().Count(); i++)
        {
            PivotField2 header = workbook.Headers().GetItem(i);
            if (header.IsSorted() && header.SortSource() == -1)
            {
                if (columnIndexes == null)
                {
                    columnIndexes = new int[atpp.Length][];
                }
                columnIndexes[i] = GetSortedIndices(header);
            }
        }

        for (int i = 0; i < workbook.Footers().Count(); i++)
        {
            PivotField2 footer = workbook.Footers().GetItem(i);
            if (footer.IsSorted() && footer.SortSource() == -1)
            {
                if (offsets == null)
                {
                    offsets = new int[atpp.Length][];
                }
                offsets[i] = GetSortedIndices(footer);
            }
        }
    }

    /// <summary>
    /// Builds the outline trees of the header and footer fields.
    /// </summary>
    private void BuildOutlineRoots()
    {
        if (workbook.Headers().Count() != 0)
        {
            // The root borrows atpn during the build and drops it afterwards, so the tree keeps
            // only its children's lists. clearItems is true for the header tree only when a footer
            // tree will also be built.
            atpm = new ElementGroup();
            atpm.Items = atpn;
            BuildOutline(atpm, workbook.Headers(), 0, workbook.Footers().Count() != 0);
            atpm.Items = null;
        }

        if (workbook.Footers().Count() != 0)
        {
            atpl = new ElementGroup();
            atpl.Items = atpn;
            BuildOutline(atpl, workbook.Footers(), 0, false);
            atpl.Items = null;
        }
    }

    /// <summary>
    /// Returns the item indices of a field in sort order, the blank item first or last.
    /// </summary>
    private int[] GetSortedIndices(PivotField2 field)
    {
        // Fields with index -2 or 65534 return null, which BuildOutline treats as plain item
        // order.
        if (field.FieldIndex() == -2 || field.FieldIndex() == 65534)
        {
            return null;
        }

        bool descending = field.SortDescending();
        int[] result = new int[field.Items().Count()];
        // Values become keys of a SortedList, so they must be distinct, because a repeated key
        // throws ArgumentException. The comparer carries the sort direction.
        SortedList sorted = new SortedList(new OrderComparer(descending));
        // An item with neither value nor text is the blank item, and only the last such item found
        // is kept.
        int blankIndex = -1;
        LineRange items = field.Items();
        for (int i = 0; i < items.Count(); i++)
        {
            if (items.GetItem(i).Value() != null)
            {
                sorted.Add(items.GetItem(i).Value(), i);
            }
            else if (items.GetItem(i).Text == null)
            {
                blankIndex = i;
            }
        }

        // Ascending order puts the blank item first and descending order puts it last. Items [B,
        // blank, A] give [1, 2, 0] ascending and [0, 2, 1] descending.
        int count = 0;
        if (!descending && blankIndex >= 0)
        {
            result[count++] = blankIndex;
        }
        foreach (int index in sorted.Values)
        {
            result[count++] = index;
        }
        if (descending && blankIndex >= 0)
        {
            result[count++] = blankIndex;
        }
        return result;
    }

    /// <summary>
    /// Keeps the groups chosen by the value filter and marks the items of the others as filtered.
    /// </summary>
    private void AppendOutlineNodes(PivotField2 dataField, ElementGroup group, bool top, int count)
    {
        // Each child is scored by evaluating the data field over its items and added to ValueIndex
        // under child.Index. lookup then holds a non-null entry for every Index that is kept.
        ValueIndex index = new ValueIndex(top, count);
        for (int i = 0; i < group.Children.Count; i++)
        {
            ElementGroup child = (ElementGroup)group.Children[i];
            object value = EvaluateBinding(child.Key, null, child.Items, true, dataField, i, null);
            value = NormalizeValue(value);
            index.Add(value, child.Index);
        }

        Hashtable lookup = index.BuildLookup();
        for (int i = 0; i < group.Children.Count; i++)
        {
            ElementGroup child = (ElementGroup)group.Children[i];
            if (lookup[child.Index] != null)
            {
                continue;
            }
            // Items of a removed child are flagged as filtered rather than deleted, so lists
            // shared with other groups see the flag.
            if (child.Items != null)
            {
                for (int j = 0; j < child.Items.Count; j++)
                {
                    GroupItem item = (GroupItem)child.Items[j];
                    item.Filtered = true;
                }
            }
            // Removing at i and stepping i back keeps the loop on the element that slides into
            // this position.
            group.Children.RemoveAt(i--);
        }
    }
}
