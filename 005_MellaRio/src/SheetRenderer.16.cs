using System;
internal partial class SheetRenderer {
    /// <summary>
    /// Counts how many footers directly before index are both placeholders and empty, scanning
    /// backwards and stopping at the first footer that fails either test. The footer at index
    /// itself is never counted. An index past the end is first clamped to the last footer: with 5
    /// footers and index 9, index becomes 4 and the scan covers 3, 2, 1, 0. With no footers, index
    /// becomes -1, the loop never runs, and the result is 0.
    /// </summary>
    private int CountEmptyCells(int index) {
        int count = 0;
        if ((index >= context.Footers().GetCount())) {
            index = context.Footers().GetCount() - 1;
        }
        for (int i = index - 1;
            (i >= 0); i = (i - 1)) {
            CellEntry3 entry = context.Footers().GetItem(i);
            if ((!entry.IsPlaceholder()
                        || !entry.IsEmpty())) {
                break;
            }
            count = (count + 1);
        }
        return count;
    }
    
    /// <summary>
    /// Picks a style and a code from the nesting level. Levels 0, 1 and 2 map straight to
    /// styles[0..2] with codes 25, 26 and 27. Deeper levels alternate: level 5 (odd) gets styles[1]
    /// and 26, and level 4 (even) gets styles[2] and 27. A negative odd level gives -1 from % in
    /// C#, so it falls to the even branch. The result is a two-element array holding the style and
    /// then the boxed code.
    /// </summary>
    private object[] BuildArgs(int level, CellStyle2[] styles) {
        CellStyle2 style;
        int code;
        if ((level == 0)) {
            style = styles[0];
            code = 25;
        }
        else if ((level == 1)) {
            style = styles[1];
            code = 26;
        }
        else if ((level == 2)) {
            style = styles[2];
            code = 27;
        }
        else if (((level % 2) == 1)) {
            style = styles[1];
            code = 26;
        }
        else {
            style = styles[2];
            code = 27;
        }
        object[] result = new object[2];
        result[0] = style;
        result[1] = code;
        return result;
    }
    
    /// <summary>
    /// Returns null for both a null and an empty array, so callers see no difference between the
    /// two. int.Parse throws on a non-numeric or out-of-range element, and no partial array is
    /// returned.
    /// </summary>
    private int[] ParseInts(string[] values) {
        if ((values == null)) {
            return null;
        }
        if ((values.Length == 0)) {
            return null;
        }
        int[] result = new int[values.Length];
        for (int i = 0;
            (i < values.Length); i = (i + 1)) {
            result[i] = int.Parse(values[i]);
        }
        return result;
    }
    
    /// <summary>
    /// Clears all four row flags before setting them, so stale values from a reused record cannot
    /// survive. A one-row range (firstRow == lastRow) is marked both first and last with no
    /// neighbours. Any row equal to neither bound is treated as interior and gets both neighbours.
    /// </summary>
    private void ApplyBorderFlags(CellRecord4 record, int row, int firstRow, int lastRow) {
        record.IsFirstRow = false;
        record.IsLastRow = false;
        record.HasRowAbove = false;
        record.HasRowBelow = false;
        if ((row == firstRow)) {
            record.IsFirstRow = true;
            if ((row == lastRow)) {
                record.IsLastRow = true;
            }
            else {
                record.HasRowBelow = true;
            }
        }
        else if ((row == lastRow)) {
            record.IsLastRow = true;
            record.HasRowAbove = true;
        }
        else {
            record.HasRowBelow = true;
            record.HasRowAbove = true;
        }
    }
    
    /// <summary>
    /// Column counterpart of ApplyBorderFlags, using the same reset-then-set rules on the first and
    /// last column bounds.
    /// </summary>
    private void ApplyStyleFlags(CellRecord4 record, int column, int firstColumn, int lastColumn) {
        record.IsFirstColumn = false;
        record.IsLastColumn = false;
        record.HasColumnBefore = false;
        record.HasColumnAfter = false;
        if ((column == firstColumn)) {
            record.IsFirstColumn = true;
            if ((column == lastColumn)) {
                record.IsLastColumn = true;
            }
            else {
                record.HasColumnAfter = true;
            }
        }
        else if ((column == lastColumn)) {
            record.IsLastColumn = true;
            record.HasColumnBefore = true;
        }
        else {
            record.HasColumnBefore = true;
            record.HasColumnAfter = true;
        }
    }
    
    /// <summary>
    /// Writes titles and captions around the row area, then the rows, the footer captions, the
    /// range and the field columns, in that order. Later steps use positions read once from
    /// context.
    /// </summary>
    private void RenderRows() {
        string caption = string.Empty;
        int y = 18;
        if (IsEnabled) {
            return;
        }
        int baseRow = context.BaseRow;
        int endRow = context.EndRow;
        int columnOffset = context.ColumnOffset;
        int baseIndex = context.BaseIndex;
        // A single group's title goes at columnOffset when there are no headers, otherwise at
        // column endRow.
        if (IsReadOnly) {
            if ((context.Groups().GetCount() == 1)) {
                if ((context.Headers().GetCount() == 0)) {
                    CellLookup.GetCell(baseRow, columnOffset, false).SetText(context.Groups().GetItem(0).GetTitle());
                }
                else {
                    CellLookup.GetCell(baseRow, endRow, false).SetText(context.Groups().GetItem(0).GetTitle());
                }
            }
            if ((context.Headers().GetCount() == 0)) {
                if (atqu
                            && (context.Groups().GetCount() != 0)) {
                    if ((context.Default() != null)) {
                        CellLookup.GetCell(baseRow, columnOffset, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y));
                    }
                    else {
                        CellLookup.GetCell((baseRow + 1), columnOffset, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y));
                    }
                }
            }
            else if (context.IsEnabled) {
                if (((context.Headers().GetCount() == 1)
                            && (context.Groups().GetCount() > 1))) {
                    CellLookup.GetCell(baseRow, columnOffset, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y));
                }
                else {
                    CellLookup.GetCell(baseRow, columnOffset, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y));
                }
                if (atqu) {
                    // Rows start one row lower here because a caption was just written at baseRow.
                    WriteRows((baseRow + 1), columnOffset);
                }
            }
            else if (atqu) {
                WriteRows(baseRow, columnOffset);
            }
        }
        else if (atqu) {
            WriteRows(baseRow, columnOffset);
        }
        // With no footers, only one caption and the extra items are written. Records or columns
        // are chosen by isFrozen, and the method returns before the footer, range and field steps.
        if ((context.Footers().GetCount() == 0)) {
            if (atqu
                        && (context.Groups().GetCount() != 0)) {
                CellLookup.GetCell(baseIndex, endRow, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y));
                if (isFrozen) {
                    BuildRecords(baseIndex, columnOffset, null, ExtraItems);
                }
                else {
                    WriteColumns(baseIndex, columnOffset, null, ExtraItems);
                }
            }
            return;
        }
        bool stop = false;
        int captionRow;
        // Footer captions move down one row when there is no default and the context is pinned.
        if (((context.Default() == null)
                    && context.IsPinned())) {
            captionRow = (baseRow + 1);
        }
        else {
            captionRow = baseRow;
        }
        for (int index = 0;
            (index < context.Footers().GetCount()); index = (index + 1)) {
            // Index 0 is always written. After the first empty footer, stop stays true because the
            // assignment below is skipped, so every later footer is ignored.
            if ((stop
                        && (index > 0))) {
                continue;
            }
            stop = context.Footers().GetItem(index).IsEmpty();
            if ((index <= 0)) {
                caption = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", y);
            }
            else {
                caption = context.Footers().GetItem(index).GetCaption();
            }
            // With headers present and the context not hidden, no footer caption is written.
            if ((context.Headers().GetCount() == 0)) {
                CellLookup.GetCell(captionRow, (endRow + index), false).SetText(caption);
            }
            else if (context.get_IsHidden()) {
                if (((context.Headers().GetCount() == 1)
                            && (context.Headers().GetItem(0).FieldIndex == -2)
                            && context.AllowFilter)) {
                    CellLookup.GetCell(baseRow, (endRow + index), false).SetText(caption);
                }
                else {
                    // Places the caption on the last header row, for example row 7 for baseRow 4
                    // with 3 headers.
                    CellLookup.GetCell((baseRow + 1 + context.Headers().GetCount() - 1), (endRow + index), false).SetText(caption);
                }
            }
        }
        if (atqu) {
            WriteRange(baseIndex, endRow);
        }
        // The non-short-circuit & evaluates both flags. The first pass runs IsRangeFree and
        // completes each pending non-data field. The second pass completes whatever is left,
        // including data and skipped fields, and the return skips the column loop.
        if ((IsCompact & isFinalized)) {
            for (int n = 0;
                (n < atro.Count); n = (n + 1)) {
                CacheField field = ((CacheField)(atro[n]));
                if (((field.Kind == CellKind4.DataField)
                            || field.IsSkipped()
                            || field.IsComplete())) {
                    continue;
                }
                IsRangeFree(field, context.Footers());
                field.Complete();
            }
            for (int r = 0;
                (r < atro.Count); r = (r + 1)) {
                CacheField pending = ((CacheField)(atro[r]));
                if (!pending.IsComplete()) {
                    pending.Complete();
                }
            }
            return;
        }
        // t counts every field, data fields included, so data fields leave gaps. For example, with
        // fields [data, row, row], columns are written at baseIndex+1 and baseIndex+2.
        for (int t = 0;
            (t < atro.Count); t = (t + 1)) {
            CacheField column = ((CacheField)(atro[t]));
            if ((column.Kind != CellKind4.DataField)) {
                WriteColumns((baseIndex + t), columnOffset, column, column.Items);
            }
        }
    }
    
    /// <summary>
    /// Applies each field-info node's range in list order, unless IsEnabled stops it before any
    /// work.
    /// </summary>
    private void RenderRanges() {
        if (IsEnabled) {
            return;
        }
        for (int i = 0;
            (i < context.FieldInfos.Count); i = (i + 1)) {
            CellNode node = context.FieldInfos.GetNode(i);
            WriteRange(node);
        }
    }
    
    /// <summary>
    /// Each pair gives the first and second GetCell arguments. Mode 0 attaches a fresh style,
    /// replacing the cell's format. Mode 1 starts from a copy of the cell's current format and
    /// merges formula tokens from the node's style when it has one. Any other mode looks the cells
    /// up but changes nothing.
    /// </summary>
    private void WriteRange(CellNode node) {
        CellStyle2 source = node.GetStyle();
        int mode = node.Mode;
        System.Collections.ArrayList pairs = BuildIndexPairs(node.Positions);
        int i = 0;
        while ((i < pairs.Count)) {
            Cell4 cell = context.Book.Store.GetCellTable().GetCell(((int[])(pairs[i]))[0], ((int[])(pairs[i]))[1], false);
            if ((mode == 0)) {
                cell.Attach(new CellStyle2(context.Book.Store.GetStyleSource()));
            }
            else if ((mode == 1)) {
                CellStyle2 style = new CellStyle2(context.Book.Store.GetStyleSource());
                style.CopyFrom(cell.GetFormat());
                if ((source != null)) {
                    FormulaMerger.CopyFormulaTokens(style, source);
                }
                cell.Attach(style);
            }
            i = (i + 1);
        }
    }
}
