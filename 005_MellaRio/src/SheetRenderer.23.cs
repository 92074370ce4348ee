/*
 * Turns a tree of DimensionIndex nodes into level labels and measured rows for a sheet. WriteItems
 * walks the tree depth-first and writes level numbers into atra at labelCursor, then adds padding
 * slots based on mode, lock state and group count. MeasureNode walks the same tree with a shared
 * int[] state: slots 0 to 3 hold a start position, counts, a level and a bit-flag word, and slot 4
 * plus depth holds the child index at each depth. It passes that state to AddRowWithChildren,
 * MeasureEntry, MeasureFields and MeasureRange, so the order of writes to state before each call
 * decides what each row receives.
 */
using System;

internal partial class SheetRenderer
{
    private void WriteItems(DimensionIndex node, EntryList entries, int level)
    {
        // A null node, null children or an empty child list writes nothing, which ends the
        // recursion at leaves.
        if (node == null || node.Children == null || node.Children.Count == 0)
        {
            return;
        }
        int index = 0;
        while (index < (node.Children.Count))
        {
            DimensionIndex child = (DimensionIndex)(node.Children[index]);
            // A child at the last entry level is a leaf. Its slot gets level+1 and the cursor
            // moves on; with three entries, children at level 2 are leaves.
            if ((level + 1) == entries.Count())
            {
                string leafLabel = ((string)(atra[labelCursor]));
                // A null slot takes the level number alone, and otherwise the number is appended,
                // so "1" at level 1 becomes "12".
                if (leafLabel == (null) || (!leafLabel.StartsWith("")))
                {
                    atra[labelCursor] = ("" + (level + 1));
                }
                else
                {
                    atra[labelCursor] = (leafLabel + ("" + (level + 1)));
                }
                labelCursor++;
            }
            else if (child.Field.IsCollapsed())
            {
                string collapsedLabel = ((string)(atra[labelCursor]));
                if (collapsedLabel == (null) || (!collapsedLabel.StartsWith("")))
                {
                    atra[labelCursor] = ("" + (level + 1));
                }
                else
                {
                    atra[labelCursor] = (collapsedLabel + ("" + (level + 1)));
                }
                labelCursor++;
            }
            else
            {
                // For a nested child the cursor is not advanced, so the recursive call keeps
                // appending deeper level numbers to this same slot.
                string nestedLabel = ((string)(atra[labelCursor]));
                if (nestedLabel == (null) || (!nestedLabel.StartsWith("")))
                {
                    atra[labelCursor] = ("" + (level + 1));
                }
                else
                {
                    atra[labelCursor] = (nestedLabel + ("" + (level + 1)));
                }
                WriteItems(child, entries, (level + 1));
            }
            index++;
        }
        // At the root, after all children, trailing padding slots are added, but only when the
        // context is locked.
        if (level == 0)
        {
            if (!context.IsLocked3())
            {
                return;
            }
            // Outside column mode exactly one blank slot is added.
            if (mode != ContentKind2.Column)
            {
                atra[labelCursor] = ("");
                labelCursor++;
                return;
            }
            // In column mode, blank slots are added only when there is more than one header, and
            // then one per group.
            if (context.Headers().Count() <= 1)
            {
                return;
            }
            int groupCount = context.Groups().Count();
            int slot = 0;
            while (slot < groupCount)
            {
                atra[labelCursor] = ("");
                labelCursor++;
                slot++;
            }
            return;
        }
        // Levels past the entry count add nothing.
        if ((level + 1) > entries.Count())
        {
            return;
        }
        // The entry used is the one at level-1, one above the current node's level.
        CellEntry3 entry = entries.GetEntry((level - 1));
        if (entry.IsHidden())
        {
            return;
        }
        if (mode != ContentKind2.Column)
        {
            atra[labelCursor] = ("" + level);
            labelCursor++;
            return;
        }
        // The entry's position is compared with Capacity. With Capacity 3, position 2 or 3 adds
        // nothing, 5 adds one slot, and 1 adds one slot per group.
        if (entry.Position() - Capacity == -1)
        {
            return;
        }
        if (entry.Position() == Capacity)
        {
            return;
        }
        if (entry.Position() >= Capacity)
        {
            atra[labelCursor] = ("" + level);
            labelCursor++;
            return;
        }
        int count = context.Groups().Count();
        int position = 0;
        while (position < count)
        {
            atra[labelCursor] = ("" + level);
            labelCursor++;
            position++;
        }
    }

    private void MeasureNode(DimensionIndex node, EntryList entries, int[] state, int depth, bool expandRows)
    {
        CellEntry3 entry = entries.GetEntry(depth);
        // Slot 0 is saved here and restored after the loop, because the children overwrite it.
        int start = state[0];
        bool grouped = entry.IsGrouped();
        // An ungrouped entry showing totals, with a total count from 1 to one less than the group
        // count, expands its children before measuring.
        if (!grouped && entry.ShowsTotals() && entry.TotalCount() > 0 && entry.TotalCount() < context.Groups().Count())
        {
            ExpandChildren(node, entries, depth);
        }
        int index = 0;
        while (index < (node.Children.Count))
        {
            DimensionIndex child = (DimensionIndex)(node.Children[index]);
            // The child index for this depth is recorded so every row emitted below sees the index
            // of each ancestor.
            state[4 + depth] = child.Index;
            if (grouped)
            {
                // The group index, shifted left one bit, is ORed into the flag word. Masking with
                // 0xFE01 later clears bits 1 to 8 and keeps bit 0 and bits 9 and up.
                state[3] = state[3] | (child.Field.GroupIndex() << 1);
            }
            // A leaf emits one row and then resets slot 0 to the current depth.
            if ((depth + 1) == entries.Count())
            {
                state[2] = (depth + 1);
                AddRowWithChildren(state, child.Items);
                state[0] = depth;
            }
            else if (child.Field.IsCollapsed())
            {
                state[2] = (depth + 1);
                // Every column below a collapsed child is filled with 32767.
                int column = (depth + 1);
                while (column < (entries.Count()))
                {
                    state[4 + column] = 32767;
                    column++;
                }
                // When mode matches the current level and depth is below Capacity, the collapsed
                // child emits extra rows at level Capacity, one per group.
                if (mode == entries.CurrentLevel() && depth < Capacity)
                {
                    // The compact form emits a plain row and then one row for each group, so 3
                    // groups give 4 rows. The other form puts group 0 into the first row and loops
                    // from 1, so 3 groups give 3 rows.
                    if (entry.IsCompact())
                    {
                        AddRowWithChildren(state, child.Items);
                        state[2] = Capacity + 1;
                        state[0] = Capacity;
                        int group = 0;
                        while (group < (context.Groups().Count()))
                        {
                            state[3] = (state[3] | group << 1);
                            state[4 + Capacity] = (group);
                            AddRowWithChildren(state, child.Items);
                            state[3] = state[3] & 0xFE01;
                            group++;
                        }
                    }
                    else
                    {
                        state[4 + Capacity] = 0;
                        AddRowWithChildren(state, child.Items);
                        state[2] = Capacity + 1;
                        state[0] = Capacity;
                        int group = 1;
                        while (group < (context.Groups().Count()))
                        {
                            state[3] = (state[3] | group << 1);
                            state[4 + Capacity] = (group);
                            AddRowWithChildren(state, child.Items);
                            state[3] = state[3] & 0xFE01;
                            group++;
                        }
                    }
                    state[0] = depth;
                }
                else
                {
                    AddRowWithChildren(state, child.Items);
                }
                state[2] = (depth + 1);
            }
            else if (grouped)
            {
                MeasureNode(child, entries, state, depth + 1, expandRows);
            }
            else
            {
                bool counted = false;
                if ((entries.CurrentLevel()) == ContentKind2.Row)
                {
                    // At row level, a compact entry directly under a non-compact one emits a row
                    // at its own depth before descending.
                    if (depth > 0 && !entries.GetEntry(depth - 1).IsCompact() && entries.GetEntry(depth).IsCompact())
                    {
                        state[0] = depth;
                        state[2] = depth;
                        AddRowWithChildren(state, child.Items);
                    }
                    else if (entry.IsCompact())
                    {
                        // A compact entry emits its own row, with items only when collapsed, then
                        // advances slot 0. It is marked counted so the increment after the
                        // recursion is skipped.
                        state[0] = depth;
                        state[2] = (depth + 1);
                        int column = (depth + 1);
                        while (column < (entries.Count()))
                        {
                            state[4 + column] = 32767;
                            column++;
                        }
                        if (entry.IsCollapsed())
                        {
                            AddRowWithChildren(state, child.Items);
                        }
                        else
                        {
                            AddRowWithChildren(state, null);
                        }
                        state[0]++;
                        counted = true;
                    }
                    else if (child.Children.Count > 0 && index > 0)
                    {
                        state[0] = depth;
                    }
                }
                MeasureNode(child, entries, state, depth + 1, expandRows);
                // The first child of a compact entry that was not already counted advances slot 0
                // once.
                if (index == 0 && !counted && entry.IsCompact())
                {
                    state[0]++;
                }
                if (child.Children.Count > 0)
                {
                    if ((entries.CurrentLevel()) == ContentKind2.Column)
                    {
                        // At column level, MeasureEntry runs from the saved start with slots 1 and
                        // 2 set to 1 and slot 4 set to the child index. It is skipped only when
                        // expandRows is set and there are at most two entries or the first entry
                        // is hidden.
                        if (!expandRows || (entries.Count() > 2 && !entries.GetEntry(0).IsHidden()))
                        {
                            state[0] = start;
                            state[1] = 1;
                            state[2] = 1;
                            state[4] = index;
                            MeasureEntry(state, depth, entries, entry, child.Items);
                        }
                        if (expandRows)
                        {
                            state[0] = start;
                        }
                    }
                    else if (entry.IsCompact() ? !entry.IsCollapsed() : !entry.IsHidden())
                    {
                        state[0] = depth;
                        MeasureEntry(state, depth, entries, entry, child.Items);
                    }
                }
            }
            if (grouped)
            {
                state[3] = state[3] & 0xFE01;
            }
            index++;
        }
        // The rest of the method runs only at depth 0, after the whole tree has been measured.
        state[0] = start;
        if (depth != 0)
        {
            return;
        }
        // When ShouldSkipSegment returns true, the field rows are measured before the closing row.
        if (ShouldSkipSegment(entries))
        {
            MeasureFields(state, entries);
        }
        // A single header whose FieldIndex is -2 or 65534 stops the closing row at column level,
        // and a single footer does the same at row level.
        if (context.Headers().Count() == 1
            && (context.Headers().GetEntry(0).FieldIndex == -2 || context.Headers().GetEntry(0).FieldIndex == 65534)
            && (entries.CurrentLevel()) == ContentKind2.Column)
        {
            return;
        }
        if (context.Footers().Count() == 1
            && (context.Footers().GetEntry(0).FieldIndex == -2 || context.Footers().GetEntry(0).FieldIndex == 65534)
            && (entries.CurrentLevel()) == ContentKind2.Row)
        {
            return;
        }
        // The closing row is built only when the context is locked at column level or selected at
        // row level.
        if (!((context.IsLocked3() && (entries.CurrentLevel()) == ContentKind2.Column)
            || (context.IsSelected() && (entries.CurrentLevel()) == ContentKind2.Row)))
        {
            return;
        }
        // Bit 0 of the flag word is set when the default content kind matches the entries' level.
        if ((context.Default() != null && context.Default().Kind == ContentKind2.Row && entries.Level == ContentKind2.Row)
            || (context.Default() != null && context.Default().Kind == ContentKind2.Column && entries.Level == ContentKind2.Column))
        {
            state[3] = state[3] | 1;
        }
        // The closing row uses slot 0 = 0, slot 1 = 13, slot 2 = 1 and bits 0xA00, with the first
        // column index 0 and every later column 32767.
        state[0] = 0;
        state[1] = 13;
        state[2] = 1;
        state[3] = state[3] | 0xA00;
        state[4] = 0;
        int position = 1;
        while (position < (entries.Count()))
        {
            state[4 + position] = 32767;
            position++;
        }
        // It is emitted once per group through MeasureRange, or otherwise as a single row with
        // ExtraItems.
        if (mode == entries.CurrentLevel() && depth < Capacity)
        {
            MeasureRange(state, depth);
            return;
        }
        AddRowWithChildren(state, ExtraItems);
    }

    private void MeasureFields(int[] state, EntryList entries)
    {
        // The field rows belong to the last entry. Slot 0 is one past it and slot 2 is its index,
        // and every earlier column is filled with 32767.
        int last = entries.Count() - 1;
        CellEntry3 entry = entries.GetEntry(last);
        state[0] = (last + 1);
        state[2] = last;
        state[3] = state[3] | 0x400;
        int column = 0;
        while (column < (entries.Count() - 1))
        {
            state[4 + column] = 32767;
            column++;
        }
        int item = 0;
        while (item < (entry.References().Count()))
        {
            CellReference2 reference = entry.References().ItemAt(item);
            // Each visible reference is measured with its index written to slot last. Hidden ones
            // are skipped.
            if (!reference.IsHidden())
            {
                state[last] = item;
                MeasureEntry(state, last, entries, entry);
            }
            item++;
        }
        // Bit 0x400 is cleared again and slot 1 is zeroed, so later rows do not carry the field
        // marker.
        state[3] = state[3] & 0xFBFF;
        state[1] = 0;
    }

    private void MeasureRange(int[] state, int depth)
    {
        int group = 0;
        while (group < context.Groups().Count())
        {
            context.Groups().GetEntry(group);
            // Each group gets one row, with its index ORed in at bit 1 and cleared afterwards by
            // the same 0xFE01 mask used in MeasureNode.
            state[3] = state[3] | (group << 1);
            AddRow(state);
            state[3] = state[3] & 0xFE01;
            group++;
        }
    }
}
