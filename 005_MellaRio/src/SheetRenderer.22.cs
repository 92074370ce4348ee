/*
 * Computes the sheet's layout anchors and builds column label markers. ComputeLayout reads
 * context.BaseRow and context.EndRow and, through a chain of mode checks, writes BottomRow,
 * StartColumn, FirstIndex, BaseIndex and ColumnOffset back onto context. Initialize2 resets the
 * label cursors and tables, then runs BuildLabels over the footer entries before WriteItems over
 * the header entries. BuildLabels walks the columnIndex tree depth-first and stores
 * separator-prefixed level markers into columnLabels at the running labelIndex, so each build
 * needs labelIndex at zero and a fresh table.
 */
using System;
using System.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// Every path through this method sets all five context fields before it returns, so callers
    /// can read any of them afterwards.
    /// </summary>
    private void ComputeLayout()
    {
        int firstIndex;
        int baseRow = context.BaseRow;
        int endRow = context.EndRow;

        if (IsEnabled)
        {
            // With IsEnabled set, the layout is fixed and ignores headers and groups: for example,
            // BaseRow 4 and EndRow 10 give BottomRow 17, StartColumn 16, FirstIndex and BaseIndex
            // 5, and ColumnOffset 11.
            context.BottomRow = baseRow + 13;
            context.StartColumn = endRow + 6;
            context.FirstIndex = context.BaseIndex = baseRow + 1;
            context.ColumnOffset = endRow + 1;
            return;
        }

        // firstIndex defaults to one row past the base. It falls back to baseRow itself when the
        // display mode is zero, when the context is not hidden, or when a single header has Index
        // -2 with filtering allowed and no pin.
        firstIndex = baseRow + 1;
        if (ResolveDisplayMode() == 0 || !context.IsHidden)
        {
            firstIndex = baseRow;
        }
        else if (context.Headers().Count() == 1
            && context.Headers().EntryAt(0).Index == -2
            && context.AllowFilter
            && !context.IsPinned())
        {
            firstIndex = baseRow;
        }

        if (!IsReadOnly)
        {
            // A writable layout with no groups that is not expanded reserves a fixed 13-row block,
            // and its columns shift by indentStep: for example, EndRow 10 and indentStep 2 give
            // ColumnOffset 12 and StartColumn 17.
            if (context.Groups().Count() == 0 && !context.Expanded)
            {
                context.BottomRow = baseRow + 13;
                context.FirstIndex = context.BaseIndex = firstIndex;
                context.ColumnOffset = endRow + indentStep;
                context.StartColumn = endRow + 5 + indentStep;
                return;
            }

            context.ColumnOffset = endRow + indentStep;
            context.FirstIndex = firstIndex;
            // StartColumn sits one column before the last group, so 3 groups with ColumnOffset 12
            // give 14. Zero groups and one group both leave it at ColumnOffset.
            context.StartColumn = context.ColumnOffset
                + (context.Groups().Count() == 0 ? 0 : context.Groups().Count() - 1);
            context.BaseIndex = baseRow + 1;

            // When footers exist, BottomRow spans one row per column index, so BaseIndex 5 with 4
            // column indexes gives 8. Without footers the block is a single row.
            if (context.Footers().Count() == 0)
            {
                context.BottomRow = context.BaseIndex;
            }
            else
            {
                context.BottomRow = context.BaseIndex + context.ColumnIndexes.Count - 1;
            }
            return;
        }

        // The read-only path uses the same fixed 13-row block as the writable path when there are
        // no groups and nothing is expanded.
        if (context.Groups().Count() == 0 && !context.Expanded)
        {
            context.BottomRow = baseRow + 13;
            context.StartColumn = endRow + indentStep + 5;
            context.FirstIndex = firstIndex;
            context.BaseIndex = (baseRow + context.Headers().Count() == 0) ? 1 : context.Headers().Count();
            context.ColumnOffset = endRow + indentStep;
            return;
        }

        context.ColumnOffset = endRow + indentStep;

        // With no headers, the first row moves down by one when the context is pinned or the block
        // kind is Compact, unless the default content is row-oriented.
        if (context.Headers().Count() == 0
            && (context.IsPinned() || context.Book.Settings.GetOptions().GetBlockKind() == BlockKind3.Compact)
            && (context.Default() == null || context.Default().Kind != ContentKind2.Row))
        {
            context.FirstIndex = firstIndex + 1;
        }
        else
        {
            context.FirstIndex = firstIndex;
        }

        if (context.Headers().Count() == 0)
        {
            // Without headers, a pinned context with no groups gets six extra columns; otherwise
            // the start column is the offset itself.
            if (context.Groups().Count() == 0 && context.IsPinned())
            {
                context.StartColumn = context.ColumnOffset + 6;
            }
            else
            {
                context.StartColumn = context.ColumnOffset;
            }

            // BaseIndex stays at firstIndex for unpinned Outline or Tabular block kinds, or for
            // row-oriented default content. In every other case it drops one row below firstIndex.
            if (!context.IsPinned()
                && (context.Book.Settings.GetOptions().GetBlockKind() == BlockKind3.Outline
                || context.Book.Settings.GetOptions().GetBlockKind() == BlockKind3.Tabular))
            {
                context.BaseIndex = firstIndex;
            }
            else if (context.Default() != null && context.Default().Kind == ContentKind2.Row)
            {
                context.BaseIndex = firstIndex;
            }
            else
            {
                context.BaseIndex = firstIndex + 1;
            }
        }
        else
        {
            // With headers, StartColumn is the position of the last column field. When there are
            // no column fields the header count takes its place, so offset 12 with 3 headers gives
            // 14.
            context.StartColumn = context.ColumnOffset + context.ColumnFields.Count - 1;
            if (context.ColumnFields.Count == 0)
            {
                context.StartColumn = context.ColumnOffset + context.Headers().Count() - 1;
            }

            // A hidden context adds one extra header row when there is no default content or there
            // are several headers. It also adds one when a lone header with column-oriented
            // default content has filtering off.
            bool extraRow = false;
            if (context.IsHidden)
            {
                if (context.Default() == null || context.Headers().Count() > 1)
                {
                    extraRow = true;
                }
                else if (!context.AllowFilter
                    && context.Headers().Count() == 1
                    && context.Default().Kind == ContentKind2.Column)
                {
                    extraRow = true;
                }
            }

            if (extraRow)
            {
                // For example, BaseRow 4 with 2 headers gives 7 with the extra row and 6 without
                // it.
                context.BaseIndex = baseRow + context.Headers().Count() + 1;
            }
            else
            {
                context.BaseIndex = baseRow + context.Headers().Count();
            }
        }

        // Footers size the block by the number of column indexes; groups without footers give a
        // single row; with neither, a 13-row block follows BaseIndex.
        if (context.Footers().Count() != 0)
        {
            context.BottomRow = context.BaseIndex + context.ColumnIndexes.Count - 1;
        }
        else if (context.Groups().Count() != 0)
        {
            context.BottomRow = context.BaseIndex;
        }
        else
        {
            context.BottomRow = context.BaseIndex + 13;
        }
    }

    private void Initialize2()
    {
        // Both cursors and both tables are reset first, because BuildLabels writes into
        // columnLabels at labelIndex and appends to any existing entry that starts with the
        // separator.
        labelIndex = 0;
        labelCursor = 0;
        columnLabels = new Hashtable();
        atra = new Hashtable();
        BuildLabels(columnIndex, context.Footers(), 0);
        WriteItems(columnRoot, context.Headers(), 0);
    }

    /// <summary>
    /// Each label is character 6 used as a separator, followed by a level number. An existing slot
    /// that already starts with the separator gets the new marker appended, so one slot can record
    /// several levels. labelIndex advances past leaf-level slots, calculated fields and expanded
    /// entries, and past the extra trailing or subtotal slots added below.
    /// </summary>
    private void BuildLabels(DimensionIndex node, EntryList entries, int level)
    {
        string separator = ((char)6).ToString();

        // A null node, or one without children, ends the recursion, so leaves add nothing here.
        if (node == null || node.Children == null || node.Children.Count == 0)
        {
            return;
        }

        for (int i = 0; i < node.Children.Count; i++)
        {
            DimensionIndex child = (DimensionIndex)node.Children[i];
            string label;

            // At the deepest entry level, each child takes its own slot: for example, level 1 with
            // 2 entries stores the separator plus "2".
            if (level + 1 == entries.Count())
            {
                label = (string)columnLabels[labelIndex];
                if (label != null && label.StartsWith(separator))
                {
                    columnLabels[labelIndex] = label + separator + (level + 1);
                }
                else
                {
                    columnLabels[labelIndex] = separator + (level + 1);
                }
                labelIndex++;
            }
            else if (child.Field.IsCalculated())
            {
                label = (string)columnLabels[labelIndex];
                if (label != null && label.StartsWith(separator))
                {
                    columnLabels[labelIndex] = label + separator + (level + 1);
                }
                else
                {
                    columnLabels[labelIndex] = separator + (level + 1);
                }

                // Calculated children are recorded in nodeIndices by their slot number and are not
                // descended into.
                nodeIndices.Add(labelIndex);
                labelIndex++;

                if (entries.EntryAt(level).ShowsSubtotal())
                {
                    columnLabels[labelIndex] = separator;
                    labelIndex++;
                }
            }
            else
            {
                CellEntry3 entry = entries.EntryAt(level);
                label = (string)columnLabels[labelIndex];
                if (label != null && label.StartsWith(separator))
                {
                    columnLabels[labelIndex] = label + separator + (level + 1);
                }
                else
                {
                    columnLabels[labelIndex] = separator + (level + 1);
                }

                // A collapsed entry leaves labelIndex where it is, so the recursive call appends
                // the child's own markers to the same slot.
                if (entry.IsExpanded())
                {
                    labelIndex++;
                }

                BuildLabels(child, entries, level + 1);
            }
        }

        // After the top level's children, a selected context adds one trailing separator slot
        // unless the mode is Row. In Row mode it adds one slot per group, and only when there is
        // more than one footer entry.
        if (level == 0)
        {
            if (!context.IsSelected())
            {
                return;
            }

            if (mode != ContentKind2.Row)
            {
                columnLabels[labelIndex] = separator;
                labelIndex++;
                return;
            }

            if (context.Footers().Count() <= 1)
            {
                return;
            }

            int groupCount = context.Groups().Count();
            for (int n = 0; n < groupCount; n++)
            {
                columnLabels[labelIndex] = separator;
                labelIndex++;
            }
            return;
        }

        // Deeper levels stop here when the level exceeds the entry count.
        if (level + 1 > entries.Count())
        {
            return;
        }

        CellEntry3 previous = entries.EntryAt(level - 1);
        if (!previous.IsBlank())
        {
            if (mode == ContentKind2.Row)
            {
                // In Row mode nothing is added when the previous entry's level equals Capacity or
                // Capacity minus one. Below that, each group gets a slot marked with the current
                // level; above it, a collapsed or childless entry gets one such slot.
                if (previous.Level() - Capacity != -1 && previous.Level() != Capacity)
                {
                    if (previous.Level() < Capacity)
                    {
                        int groupCount = context.Groups().Count();
                        for (int n = 0; n < groupCount; n++)
                        {
                            columnLabels[labelIndex] = separator + level;
                            labelIndex++;
                        }
                    }
                    else if (!previous.IsExpanded() || !previous.HasChildren())
                    {
                        columnLabels[labelIndex] = separator + level;
                        labelIndex++;
                    }
                }
            }
            else if (!previous.IsExpanded() || !previous.HasChildren())
            {
                columnLabels[labelIndex] = separator + level;
                labelIndex++;
            }
        }

        // A bare separator slot is added for a previous entry that shows subtotals, unless the
        // slot just written is already a bare separator, so subtotal slots do not stack.
        if (previous.ShowsSubtotal())
        {
            string last = (string)columnLabels[labelIndex - 1];
            if (last == null || last != separator)
            {
                columnLabels[labelIndex] = separator;
                labelIndex++;
            }
        }
    }
}
