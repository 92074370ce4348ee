/*
 * Decides what a single cell at (row, column) holds inside a rendered table and records it.
 * BuildSegment checks the position against the bounds in `context`, fills `atrq` and `atrr` first
 * if either is null, and then tries a fixed series of regions in order. The regions are the
 * summary block, the header caption area, header items, column labels, footer items, row labels
 * and data cells, and the first match wins. Every matched region creates a node through
 * CreateNode, attaches a new CellFormat2 and passes it to WriteRange. Header levels feed the
 * column side from `atrr`, and footer levels feed the row side from `atrq`.
 */
using System;

internal partial class SheetRenderer
{
    internal void BuildSegment(int row, int column, CellStyle2 style)
    {
        bool inTable = false;
        bool inSummary = false;

        // Rows are bounded by BaseRow..BottomRow and columns by EndRow..StartColumn, inclusive at
        // both ends. A position outside both this box and the summary block is ignored.
        if (row >= context.BaseRow && row <= context.BottomRow && column >= context.EndRow && column <= context.StartColumn)
        {
            inTable = true;
        }

        if (context.Summaries().aqtq() > 0)
        {
            // The summary block sits directly above BaseRow, with one blank row between them. For
            // example, with BaseRow 10 and 3 summaries it covers rows 6..8 and the two columns
            // EndRow and EndRow+1.
            int firstRow = context.BaseRow - context.Summaries().aqtq() - 1;
            int lastRow = context.BaseRow - 2;
            int firstColumn = context.EndRow;
            int lastColumn = context.EndRow + 1;
            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
            {
                inSummary = true;
                inTable = true;
            }
        }

        if (!inTable)
        {
            return;
        }

        // Every later branch reads `atrq` or `atrr` (Count or indexing), so both must exist before
        // any region is handled. The four calls are made in this order whenever either one is
        // missing.
        if (atrq == null || atrr == null)
        {
            Ranges = BuildIndexPairs(-1);
            attn();
            BuildRoots();
            InitializeStorage();
        }

        if (inSummary)
        {
            CellNode node = CreateNode(style);
            CellFormat2 format = new CellFormat2();
            node.afqv = format;
            if (column == context.EndRow)
            {
                // Converts the row into a zero-based summary index. With BaseRow 10 and 3
                // summaries this gives row - 6, so row 6 maps to 0 and row 8 maps to 2, which is
                // the range aqtp accepts here.
                format.aoon = (byte)(row - (context.BaseRow - 1 - context.Summaries().aqtq()));
                format.aooz((byte)4);
                format.aooy(false);
                format.aopa(true);
                format.aooo = (byte)context.Summaries().aqtp((int)format.aoon).qoe();
                format.aopb((byte)5);
            }
            else
            {
                format.aooy(false);
                format.aopa(true);
                Band band = new Band();
                format.aoor.Add(band);
                band.jvm((ushort)1);
                // Cells in the second summary column carry one Band instead of an index, using the
                // same zero-based summary position as the first column.
                band.jvp((ushort)context.Summaries().aqtp(row - (context.BaseRow - 1 - context.Summaries().aqtq())).qoe());
            }
            WriteRange(node);
            return;
        }

        if (context.Headers().aqtq() > 0)
        {
            // When footers exist, the caption area stops two rows above BaseIndex so that row
            // BaseIndex-1 is left for the footer items handled further down. Without footers it
            // reaches BaseIndex-1. For example, with BaseIndex 15 the last caption row is 13 or
            // 14.
            int lastCaptionRow = context.BaseIndex - 2;
            if (context.Footers().aqtq() == 0)
            {
                lastCaptionRow = context.BaseIndex - 1;
            }

            if (row >= context.BaseRow && row <= lastCaptionRow && column >= context.EndRow && column <= context.ColumnOffset - 1)
            {
                CellNode node = CreateNode(style);
                CellFormat2 format = new CellFormat2();
                node.afqv = format;
                format.aooy(false);
                format.aopa(true);
                format.aopb((byte)4);
                format.aopf(true);
                // Both pairs hold the cell's offset within the caption area, measured from BaseRow
                // and EndRow.
                format.aoos = format.aoot = (byte)(row - context.BaseRow);
                format.aoou = format.aoov = (byte)(column - context.EndRow);
                WriteRange(node);
                return;
            }

            // Header items occupy BaseRow, one column each, starting at ColumnOffset. `aoon` is
            // the zero-based header position and is used again to fetch that header's value.
            if (row == context.BaseRow && column >= context.ColumnOffset && column <= context.ColumnOffset + context.Headers().aqtq() - 1)
            {
                CellNode node = CreateNode(style);
                CellFormat2 format = new CellFormat2();
                node.afqv = format;
                format.aooy(false);
                format.aopa(true);
                format.aopb((byte)5);
                format.aoon = (byte)(column - context.ColumnOffset);
                format.aooz((byte)2);
                format.aooo = (byte)context.Headers().aqtp((int)format.aoon).qoe();
                WriteRange(node);
                return;
            }

            if (row == context.BaseRow && column >= context.ColumnOffset + context.Headers().aqtq() && column <= context.StartColumn)
            {
                CellNode node = CreateNode(style);
                CellFormat2 format = new CellFormat2();
                node.afqv = format;
                format.aooy(false);
                format.aopa(true);
                format.aopb((byte)6);
                format.aopf(true);
                format.aoos = format.aoot = 0;
                // The remaining BaseRow cells, up to StartColumn, are numbered from 0 starting
                // just past the last header item.
                format.aoou = format.aoov = (byte)(column - context.ColumnOffset - context.Headers().aqtq());
                WriteRange(node);
                return;
            }

            // Rows strictly between BaseRow and BaseIndex hold column labels. A column past the
            // end of `atrr` is not written here and falls through to the later checks.
            if (row > context.BaseRow && row < context.BaseIndex && column >= context.ColumnOffset)
            {
                int columnIndex = column - context.ColumnOffset;
                if (columnIndex < atrr.Count)
                {
                    WriteColumnLabel(row, columnIndex, style);
                    return;
                }
            }
        }

        // Handles the case with only footers and no headers, outside Row mode: row BaseIndex-1
        // from ColumnOffset onward gets an indexed cell with `aooz` 8.
        if (context.Headers().aqtq() == 0 && context.Footers().aqtq() > 0 && mode != ContentKind2.Row
            && row == context.BaseIndex - 1 && column >= context.ColumnOffset)
        {
            CellNode node = CreateNode(style);
            CellFormat2 format = new CellFormat2();
            node.afqv = format;
            format.aooy(false);
            format.aooz((byte)8);
            format.aoon = (byte)(column - context.ColumnOffset);
            WriteRange(node);
            return;
        }

        if (context.Footers().aqtq() > 0)
        {
            if (row == context.BaseIndex - 1 && column < context.ColumnOffset)
            {
                CellNode node = CreateNode(style);
                CellFormat2 format = new CellFormat2();
                node.afqv = format;
                format.aooy(false);
                format.aopa(true);
                format.aopb((byte)5);
                // Footer items lie on row BaseIndex-1, to the left of ColumnOffset. Their index is
                // counted from EndRow.
                format.aoon = (byte)(column - context.EndRow);
                format.aooz((byte)1);
                format.aooo = (byte)context.Footers().aqtp((int)format.aoon).qoe();
                WriteRange(node);
                return;
            }

            if (row >= context.BaseIndex && column < context.ColumnOffset)
            {
                int rowIndex = row - context.BaseIndex;
                // Rows below the end of `atrq` produce nothing.
                if (rowIndex >= atrq.Count)
                {
                    return;
                }
                WriteRowLabel(column, rowIndex, style);
                return;
            }
        }

        // This is the mirror case of the footers-only branch above: headers only, not Column mode,
        // and only the single cell at (BaseIndex, ColumnOffset-1).
        if (context.Footers().aqtq() == 0 && context.Headers().aqtq() > 0 && mode != ContentKind2.Column
            && row == context.BaseIndex && column == context.ColumnOffset - 1)
        {
            CellNode node = CreateNode(style);
            CellFormat2 format = new CellFormat2();
            node.afqv = format;
            format.aooy(false);
            format.aopa(true);
            format.aooz((byte)8);
            format.aoon = 0;
            WriteRange(node);
            return;
        }

        if (context.Footers().aqtq() <= 0 && context.Headers().aqtq() <= 0)
        {
            return;
        }
        // What is left with at least one side present is written as a data cell, and only when the
        // position is at or beyond the data origin (BaseIndex, ColumnOffset). The indices passed
        // on are zero-based from that origin.
        if (row < context.BaseIndex || column < context.ColumnOffset)
        {
            return;
        }

        WriteDataCell(row - context.BaseIndex, column - context.ColumnOffset, style);
    }

    /// <summary>
    /// Each node is built against `context.FieldInfos` and registered with it through afqy before
    /// it is returned. Its `afqu` value comes from passing the style through the book's chain.
    /// </summary>
    private CellNode CreateNode(CellStyle2 style)
    {
        CellNode node = new CellNode(context.FieldInfos);
        context.FieldInfos.afqy(node);
        node.afqu = context.Book.tkz.loe().teu().agfm(style);
        return node;
    }

    /// <summary>
    /// Builds the label for column `columnIndex` at a given depth below BaseRow; the first row
    /// under BaseRow is depth 0. The label's bands list header levels 0 to depth, taken from an
    /// `atrr` field. Column-side bands pass 2 where row-side bands pass 1.
    /// </summary>
    private void WriteColumnLabel(int row, int columnIndex, CellStyle2 style)
    {
        CellNode node = CreateNode(style);
        CellFormat2 format = new CellFormat2();
        node.afqv = format;
        format.aooy(false);
        format.aopa(true);
        format.aoox(false);
        CacheField field = (CacheField)atrr[columnIndex];

        // Grand entries get no bands. They only record how far the row lies below the field's
        // `juj`.
        if (field.juk == CellKind4.Grand)
        {
            format.aooz(true);
            format.aopf(true);
            format.aoou = format.aoov = 255;
            format.aoos = format.aoot = (byte)(row - context.BaseRow - 1 - field.juj);
            WriteRange(node);
            return;
        }

        int depth = row - context.BaseRow - 1;
        // Above the field's own `juj` the label belongs to an earlier entry, located by
        // FindPrecedingIndex. `aoou`/`aoov` then store how many columns this one lies past that
        // start. For example, columnIndex 7 with start 5 gives 2.
        if (depth < field.juj)
        {
            int start = FindPrecedingIndex(columnIndex, depth, ContentKind2.Column);
            field = (CacheField)atrr[start];
            for (int level = 0; level <= depth; level++)
            {
                Band band = new Band();
                format.aoor.Add(band);
                band.jvp((ushort)context.Headers().aqtp(level).qoe());
                band.jvp((byte)level);
                band.jvm((byte)2);
                band.jvm(true);
                band.jvm((ushort)1);
                // Assumes that `jun` has an entry for every level up to depth.
                band.jux.Add(field.jun[level]);
            }
            format.aopf(true);
            format.aoou = format.aoov = (byte)(columnIndex - start);
            format.aoos = format.aoot = 255;
        }
        else
        {
            bool styled = false;
            // Bands stop at the field's last level even when the row is deeper. For example, depth
            // 3 with `jum` 2 yields levels 0 and 1.
            int lastLevel = Math.Min(depth, field.jum - 1);
            for (int level = 0; level <= lastLevel; level++)
            {
                Band band = new Band();
                format.aoor.Add(band);
                band.jvp((ushort)context.Headers().aqtp(level).qoe());
                band.jvp((byte)level);
                band.jvm((byte)2);
                band.jvm(true);
                // Only the field's final level, and only for kinds other than Data, Blank and
                // Grand, takes its mask from ToStyleMask. All other levels pass 1.
                if (level != field.jum - 1 || field.juk == CellKind4.Data || field.juk == CellKind4.Blank || field.juk == CellKind4.Grand)
                {
                    band.jvm((ushort)1);
                }
                else
                {
                    styled = true;
                    band.jvm(ToStyleMask(field.juk));
                }
                band.jux.Add(field.jun[level]);
            }
            // A styled final level also records the row offset relative to `juj`, in the same way
            // the Grand case does.
            if (styled)
            {
                format.aopf(true);
                format.aoou = format.aoov = 255;
                format.aoos = format.aoot = (byte)(row - context.BaseRow - 1 - field.juj);
            }
        }
        WriteRange(node);
    }

    /// <summary>
    /// Builds a row label for entry `rowIndex` of `atrq` at a column inside the label area. Its
    /// bands are drawn from Footers(), and CountColumnsUpTo(juj) sets the column width owned by
    /// earlier levels.
    /// </summary>
    private void WriteRowLabel(int column, int rowIndex, CellStyle2 style)
    {
        CellNode node = CreateNode(style);
        CellFormat2 format = new CellFormat2();
        node.afqv = format;
        format.aooy(false);
        format.aopa(true);
        CacheField field = (CacheField)atrq[rowIndex];
        int offset = CountColumnsUpTo(field.juj);

        if (field.juk == CellKind4.Grand)
        {
            format.aopb(true);
            format.aopf(true);
            // The column offset is measured past those `offset` columns, counted from EndRow.
            format.aoou = format.aoov = (byte)(column - context.EndRow - offset);
            format.aoos = format.aoot = 255;
            WriteRange(node);
            return;
        }

        // Columns before `offset` belong to an earlier row entry. Unlike the else branch, this
        // branch writes bands for every level of the starting field, and `aoos`/`aoot` store
        // rowIndex - start.
        if (column - context.EndRow < offset)
        {
            int extent = ComputeRowExtent(column - context.EndRow);
            int start = FindPrecedingIndex(rowIndex, extent, ContentKind2.Row);
            field = (CacheField)atrq[start];
            for (int level = 0; level < field.jum; level++)
            {
                Band band = new Band();
                format.aoor.Add(band);
                band.jvp((ushort)context.Footers().aqtp(level).qoe());
                band.jvp((byte)level);
                band.jvm((byte)1);
                band.jvm(true);
                band.jvm((ushort)1);
                band.jux.Add(field.jun[level]);
            }
            format.aopf(true);
            format.aoou = format.aoov = 255;
            format.aoos = format.aoot = (byte)(rowIndex - start);
        }
        else
        {
            // Bands run up to whichever is smaller: the current label column or the field's last
            // level.
            int lastLevel = Math.Min(field.jum - 1, column - context.EndRow);
            bool styled = false;
            for (int level = 0; level <= lastLevel; level++)
            {
                Band band = new Band();
                format.aoor.Add(band);
                band.jvp((ushort)context.Footers().aqtp(level).qoe());
                band.jvp((byte)level);
                band.jvm((byte)1);
                band.jvm(true);
                if (level != field.jum - 1 || field.juk == CellKind4.Data || field.juk == CellKind4.Blank || field.juk == CellKind4.Grand)
                {
                    band.jvm((ushort)1);
                }
                else
                {
                    styled = true;
                    band.jvm(ToStyleMask(field.juk));
                }
                band.jux.Add(field.jun[level]);
            }
            // Column offsets are recorded when the final level was styled, or when a deeper footer
            // level still follows and the footer at lastLevel reports qof().
            if (styled || (lastLevel < context.Footers().aqtq() - 1 && context.Footers().aqtp(lastLevel).qof()))
            {
                format.aopf(true);
                format.aoou = format.aoov = (byte)(column - context.EndRow - offset);
                format.aoos = format.aoot = 255;
            }
        }
        WriteRange(node);
    }

    /// <summary>
    /// Data cells set `aooy` and `aopa` the opposite way from every label cell. Row-side bands from
    /// `atrq` are added before column-side bands from `atrr`, all in the same `aoor` list.
    /// </summary>
    private void WriteDataCell(int rowIndex, int columnIndex, CellStyle2 style)
    {
        CellNode node = CreateNode(style);
        CellFormat2 format = new CellFormat2();
        node.afqv = format;
        format.aooy(true);
        format.aopa(false);

        // Row bands are added only when rowIndex lies within `atrq` and footers exist. Otherwise
        // the cell carries column bands only, or none at all.
        if (rowIndex < atrq.Count && context.Footers().aqtq() > 0)
        {
            CacheField rowField = (CacheField)atrq[rowIndex];
            if (rowField.juk == CellKind4.Grand)
            {
                format.aopb(true);
            }
            else
            {
                for (int level = 0; level < rowField.jum; level++)
                {
                    Band band = new Band();
                    format.aoor.Add(band);
                    band.jvp((ushort)context.Footers().aqtp(level).qoe());
                    band.jvp((byte)level);
                    band.jvm((byte)1);
                    if (level != rowField.jum - 1)
                    {
                        band.jvm((ushort)1);
                    }
                    else if (rowField.juk == CellKind4.Data || rowField.juk == CellKind4.Blank || rowField.juk == CellKind4.Grand)
                    {
                        // `aoow` is set only when the final row level is of a plain kind. Other
                        // final levels take the ToStyleMask value instead.
                        format.aoow = true;
                        band.jvm((ushort)1);
                    }
                    else
                    {
                        band.jvm(ToStyleMask(rowField.juk));
                    }
                    band.jux.Add(rowField.jun[level]);
                }
            }
        }

        if (columnIndex < atrr.Count && context.Headers().aqtq() > 0)
        {
            CacheField columnField = (CacheField)atrr[columnIndex];
            if (columnField.juk == CellKind4.Grand)
            {
                // A Grand column entry sets the `aooz` flag and adds no column bands.
                format.aooz(true);
            }
            else
            {
                for (int level = 0; level < columnField.jum; level++)
                {
                    Band band = new Band();
                    format.aoor.Add(band);
                    band.jvp((ushort)context.Headers().aqtp(level).qoe());
                    band.jvp((byte)level);
                    band.jvm((byte)2);
                    if (level != columnField.jum - 1 || columnField.juk == CellKind4.Data || columnField.juk == CellKind4.Blank || columnField.juk == CellKind4.Grand)
                    {
                        band.jvm((ushort)1);
                    }
                    else
                    {
                        band.jvm(ToStyleMask(columnField.juk));
                    }
                    band.jux.Add(columnField.jun[level]);
                }
            }
        }

        WriteRange(node);
    }
}
