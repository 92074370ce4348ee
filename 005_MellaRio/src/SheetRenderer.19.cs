/*
 * Computes the sheet cells picked out by a list of field references and appends each one to a
 * caller-supplied list as a two-element int array of row and column. Both builders first split the
 * fields with WriteFields into row, column and data lists. They then turn each list into item
 * indexes with BuildRowGroups and add those indexes to base offsets taken from context.
 * FindFollowingIndex and FindPrecedingIndex scan atrq or atrr by Level to find where a block of
 * items ends or starts. The result list is never cleared, so pairs build up across calls.
 */
using System.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// Chooses one of four paths: no fields, data fields, row fields only, or column fields only.
    /// When both row and column fields are present, nothing is added.
    /// </summary>
    private void BuildRegions(ArrayList fields, ArrayList result, CellFormat2 format)
    {
        ArrayList rowFields = new ArrayList();
        ArrayList columnFields = new ArrayList();
        ArrayList dataFields = new ArrayList();
        WriteFields(fields, rowFields, columnFields, dataFields);
        if (rowFields.Count == 0 && columnFields.Count == 0 && dataFields.Count == 0)
        {
            // Goes on only for an empty field list whose format has kind 8 and zero Flags.
            // Otherwise no cell is added.
            if (fields.Count != 0 || format.GetKind() != 8 || format.Flags != 0)
                return;
            // Each of the three cases adds one pair at most. If headers and footers are both
            // non-zero, nothing is added.
            if (context.Footers().GetCount() == 0 && context.Headers().GetCount() > 0 && context.Groups().GetCount() == 1)
            {
                result.Add(new int[2] { context.BaseIndex, context.EndRow });
                return;
            }
            if (context.Headers().GetCount() == 0 && context.Footers().GetCount() > 0 && context.Groups().GetCount() == 1)
            {
                result.Add(new int[2] { context.BaseRow, context.ColumnOffset });
                return;
            }
            if (context.Headers().GetCount() == 0 && context.Footers().GetCount() == 0)
                result.Add(new int[2] { context.BaseRow, context.EndRow });
            return;
        }
        if (dataFields.Count > 0)
        {
            for (int d = 0; d < dataFields.Count; d++)
            {
                int fieldIndex = ((Band)dataFields[d]).GetFieldIndex();
                // Entries with field index -2 add nothing. Every other index is mapped through
                // Entries to a position.
                if (fieldIndex == -2)
                    continue;
                int position = context.Entries().GetItem(fieldIndex).GetPosition();
                // The row is BaseRow - 1 - summary count + position, so BaseRow 10 with 2
                // summaries and position 1 gives row 8. The column is always EndRow + 1.
                result.Add(new int[2]
                {
                    context.BaseRow - 1 - context.Summaries().GetCount() + position,
                    context.EndRow + 1
                });
            }
            // Returning here means data fields win over any row or column fields in the same list.
            return;
        }
        if (rowFields.Count > 0 && columnFields.Count > 0)
            return;
        if (rowFields.Count > 0)
        {
            ArrayList rowItems = BuildRowGroups(rowFields, ContentKind2.Row, format.IncludeHidden);
            if (rowItems.Count == 0)
                return;
            // The last row field sets the position. Index -2 falls back to Capacity.
            short lastRowField = (short)((Band)rowFields[rowFields.Count - 1]).GetFieldIndex();
            int rowPosition;
            if (lastRowField != -2)
                rowPosition = context.Entries().GetItem((int)lastRowField).GetPosition();
            else
                rowPosition = Capacity;
            // Offsets stored from here on are relative to EndRow, which is added back when pairs
            // are built below.
            int rowOffset = CountColumnsUpTo(rowPosition);
            ArrayList rowOffsets = new ArrayList();
            if (((Band)rowFields[rowFields.Count - 1]).GetKind() == 1 || context.Footers().GetItem(rowPosition).IsOutline())
            {
                if (rowPosition == context.Footers().GetCount() - 1 || !context.Footers().GetItem(rowPosition).IsCompact())
                {
                    rowOffsets.Add(rowOffset);
                }
                else if (!format.IsDataOnRows())
                {
                    rowOffsets.Add(rowOffset);
                }
                else if (format.FirstRow != 255)
                {
                    // Shifts each row item by every value from FirstRow to LastRow. For example,
                    // items {4, 7} with range 0..1 become {4, 5, 7, 8}.
                    ArrayList expanded = new ArrayList();
                    for (int k = 0; k < rowItems.Count; k++)
                    {
                        for (int row = format.FirstRow; row <= format.LastRow; row++)
                            expanded.Add((int)rowItems[k] + row);
                    }
                    rowItems = expanded;
                    rowOffsets.Add(rowOffset);
                }
                else if (format.FirstColumn != 255)
                {
                    // The column range runs from FirstColumn to LastColumn inclusive, measured
                    // from rowOffset.
                    for (int column = rowOffset + format.FirstColumn; column <= rowOffset + format.LastColumn; column++)
                        rowOffsets.Add(column);
                }
                else
                {
                    // Replaces each item with the last index of its block at rowPosition, as found
                    // by FindFollowingIndex.
                    ArrayList following = new ArrayList();
                    for (int k = 0; k < rowItems.Count; k++)
                        following.Add(FindFollowingIndex((int)rowItems[k], rowPosition, ContentKind2.Row));
                    rowItems = following;
                    rowOffsets.Add(rowOffset);
                }
            }
            else if (!format.IsDataOnRows())
            {
                // The upper bound ColumnOffset - EndRow is exclusive, unlike the inclusive ranges
                // elsewhere.
                for (int column = rowOffset; column < context.ColumnOffset - context.EndRow; column++)
                    rowOffsets.Add(column);
            }
            else if (format.FirstColumn != 255)
            {
                for (int column = rowOffset + format.FirstColumn; column <= rowOffset + format.LastColumn; column++)
                    rowOffsets.Add(column);
            }
            else
            {
                rowOffsets.Add(context.ColumnOffset - 1 - context.EndRow);
            }
            // Forms the cross product of items and offsets. With BaseIndex 5, item 2, EndRow 1 and
            // offset 3, the pair is [7, 4].
            for (int r = 0; r < rowItems.Count; r++)
            {
                for (int c = 0; c < rowOffsets.Count; c++)
                {
                    result.Add(new int[2]
                    {
                        context.BaseIndex + (int)rowItems[r],
                        context.EndRow + (int)rowOffsets[c]
                    });
                }
            }
        }
        if (columnFields.Count <= 0)
            return;
        ArrayList columnItems = BuildRowGroups(columnFields, ContentKind2.Column, format.IncludeHidden);
        if (columnItems.Count == 0)
            return;
        short lastColumnField = (short)((Band)columnFields[columnFields.Count - 1]).GetFieldIndex();
        int columnPosition;
        if (lastColumnField != -2)
            columnPosition = context.Entries().GetItem((int)lastColumnField).GetPosition();
        else
            columnPosition = Capacity;
        // The position is used directly as the offset here. Unlike the row branch, there is no
        // CountColumnsUpTo step.
        int columnOffset = columnPosition;
        ArrayList columnOffsets = new ArrayList();
        if (((Band)columnFields[columnFields.Count - 1]).GetKind() == 1)
        {
            if (!format.IsDataOnRows())
            {
                columnOffsets.Add(columnOffset);
            }
            else if (format.FirstColumn != 255)
            {
                ArrayList expanded = new ArrayList();
                for (int k = 0; k < columnItems.Count; k++)
                {
                    for (int column = format.FirstColumn; column <= format.LastColumn; column++)
                        expanded.Add((int)columnItems[k] + column);
                }
                columnItems = expanded;
                columnOffsets.Add(columnOffset);
            }
            else
            {
                ArrayList following = new ArrayList();
                for (int k = 0; k < columnItems.Count; k++)
                    following.Add(FindFollowingIndex((int)columnItems[k], columnPosition, ContentKind2.Column));
                columnItems = following;
                columnOffsets.Add(columnOffset);
            }
        }
        else if (!format.IsDataOnRows())
        {
            // Row offsets run up to BaseIndex - 1 - BaseRow inclusive.
            for (int row = columnOffset; row <= context.BaseIndex - 1 - context.BaseRow; row++)
                columnOffsets.Add(row);
        }
        else if (format.FirstRow != 255)
        {
            for (int row = columnOffset + format.FirstRow; row <= columnOffset + format.LastRow; row++)
                columnOffsets.Add(row);
        }
        else
        {
            columnOffsets.Add(context.BaseIndex - 1 - context.BaseRow);
        }
        // The outer loop runs over offsets, so all pairs for one row offset come before the next
        // row offset.
        for (int r = 0; r < columnOffsets.Count; r++)
        {
            for (int c = 0; c < columnItems.Count; c++)
            {
                result.Add(new int[2]
                {
                    context.BaseRow + (int)columnOffsets[r],
                    context.ColumnOffset + (int)columnItems[c]
                });
            }
        }
    }

    /// <summary>
    /// Scans forward from index + 1 and returns the index just before the first item whose Level is
    /// at or below level. If no such item exists, it returns the last index. For example, levels
    /// [0, 2, 2, 1] with index 0 and level 1 give 2.
    /// </summary>
    private int FindFollowingIndex(int index, int level, ContentKind2 kind)
    {
        ArrayList items = null;
        // Any kind other than Row reads atrr.
        if (kind != ContentKind2.Row)
            items = atrr;
        else
            items = atrq;
        for (int i = index + 1; i < items.Count; i++)
        {
            CacheField field = (CacheField)items[i];
            if (field.Level <= level)
                return i - 1;
        }
        return items.Count - 1;
    }

    /// <summary>
    /// Scans backward and returns the index of the nearest earlier item whose Level is at or below
    /// level, or 0 if none matches. Unlike FindFollowingIndex, it returns the matching index
    /// itself.
    /// </summary>
    private int FindPrecedingIndex(int index, int level, ContentKind2 kind)
    {
        ArrayList items = null;
        if (kind != ContentKind2.Row)
            items = atrr;
        else
            items = atrq;
        for (int i = index - 1; i >= 0; i--)
        {
            CacheField field = (CacheField)items[i];
            if (field.Level <= level)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Adds the full cross product of row items and column items. A side with no fields is filled
    /// with default indexes.
    /// </summary>
    private void BuildGroupedRegions(ArrayList fields, ArrayList result, bool includeHidden)
    {
        ArrayList rowFields = new ArrayList();
        ArrayList columnFields = new ArrayList();
        ArrayList dataFields = new ArrayList();
        WriteFields(fields, rowFields, columnFields, dataFields);
        ArrayList rowItems = null;
        ArrayList columnItems = null;
        if (rowFields.Count > 0)
            rowItems = BuildRowGroups(rowFields, ContentKind2.Row, includeHidden);
        if (columnFields.Count > 0)
            columnItems = BuildRowGroups(columnFields, ContentKind2.Column, includeHidden);
        // With no row or column fields, any data fields are ignored. Every cell from BaseIndex to
        // BottomRow and from ColumnOffset to StartColumn, both inclusive, is added.
        if (rowItems == null && columnItems == null)
        {
            for (int row = context.BaseIndex; row <= context.BottomRow; row++)
            {
                for (int column = context.ColumnOffset; column <= context.StartColumn; column++)
                    result.Add(new int[2] { row, column });
            }
            return;
        }
        // If groups were built but came back empty, and the other side is empty or absent, no cell
        // is added.
        if ((rowItems == null || rowItems.Count == 0) && (columnItems == null || columnItems.Count == 0))
            return;
        if (rowItems == null)
        {
            // A missing row side uses CollectFieldIndexes when footers exist. Otherwise it uses
            // the single index 0, so each column item maps to row BaseIndex.
            if (context.Footers().GetCount() != 0)
            {
                rowItems = CollectFieldIndexes(ContentKind2.Row, (byte)2);
            }
            else
            {
                rowItems = new ArrayList();
                rowItems.Add(0);
            }
        }
        if (columnItems == null)
        {
            // A missing column side depends on the header count instead.
            if (context.Headers().GetCount() != 0)
            {
                columnItems = CollectFieldIndexes(ContentKind2.Column, (byte)2);
            }
            else
            {
                columnItems = new ArrayList();
                columnItems.Add(0);
            }
        }
        // The row is BaseIndex plus the row item, and the column is ColumnOffset plus the column
        // item.
        for (int r = 0; r < rowItems.Count; r++)
        {
            for (int c = 0; c < columnItems.Count; c++)
            {
                result.Add(new int[2]
                {
                    context.BaseIndex + (int)rowItems[r],
                    context.ColumnOffset + (int)columnItems[c]
                });
            }
        }
    }
}
