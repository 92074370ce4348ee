/*
 * Turns a list of items into [column, row] integer pairs and appends them to a result list.
 * BuildRows and BuildColumns both start by splitting the items with AppendMatches into column, row
 * and linked groups, then use CollectGroup to turn each group into index offsets. Each offset list
 * is paired with every entry of the other list and added to the bounds held in asie. BuildRows
 * chooses among several offset rules based on the last item in each group and on the LayoutOptions
 * flags. FindPreviousIndex remaps offsets by walking ColumnBlocks or Spans. Neither builder clears
 * result; both only append.
 */
using System;
using System.Collections;

internal partial class SheetRenderer
{
    // Methods
    private void BuildRows(ArrayList items, ArrayList result, LayoutOptions options)
    {
        ArrayList columnItems = new ArrayList();
        ArrayList rowItems = new ArrayList();
        ArrayList linkedItems = new ArrayList();
        // AppendMatches fills the three lists from items, and everything below branches on which
        // of them are non-empty.
        this.AppendMatches(items, columnItems, rowItems, linkedItems);

        // With no matches at all, a pair can be emitted only when items is empty, aniu() returns 8
        // and anij is 0; otherwise nothing is added.
        if ((columnItems.Count == 0) && (rowItems.Count == 0) && (linkedItems.Count == 0))
        {
            if ((items.Count != 0) || (options.aniu() != 8) || (options.anij != 0))
            {
                return;
            }
            // The apmf counts of Secondary, Primary and Fallback are tested in order, and the
            // first case that matches adds one pair. If Primary or Secondary is nonzero and
            // neither earlier case held, nothing is added.
            if ((asie.Secondary().apmf() == 0) && (asie.Primary().apmf() > 0) && (asie.Fallback().apmf() == 1))
            {
                result.Add(new int[] { asie.BaseRow, asie.Top });
                return;
            }
            if ((asie.Primary().apmf() == 0) && (asie.Secondary().apmf() > 0) && (asie.Fallback().apmf() == 1))
            {
                result.Add(new int[] { asie.Left, asie.Center });
                return;
            }
            if ((asie.Primary().apmf() == 0) && (asie.Secondary().apmf() == 0))
            {
                result.Add(new int[] { asie.Left, asie.Top });
            }
            return;
        }

        // Linked items take precedence: when any exist, the column and row groups are never looked
        // at.
        if (linkedItems.Count > 0)
        {
            for (int linkIndex = 0; linkIndex < linkedItems.Count; linkIndex++)
            {
                int recordIndex = ((ItemLink) linkedItems[linkIndex]).jnf();
                // A jnf value of -2 marks an item with no record, so it is skipped here; elsewhere
                // the same sentinel falls back to asim.
                if (recordIndex == -2)
                {
                    continue;
                }
                int offset = asie.Records().apmg(recordIndex).qdx();
                // Example: Left 10, Tertiary apmf 2 and offset 5 give column 10 - 1 - 2 + 5 = 12,
                // on row Top + 1.
                result.Add(new int[] { asie.Left - 1 - asie.Tertiary().apmf() + offset, asie.Top + 1 });
            }
            return;
        }

        // Column and row items together, with no linked items, produce no pairs.
        if ((columnItems.Count > 0) && (rowItems.Count > 0))
        {
            return;
        }

        if (columnItems.Count > 0)
        {
            ArrayList columns = this.CollectGroup(columnItems, LayoutMode.Column, options.anis);
            if (columns.Count == 0)
            {
                return;
            }
            // Only the last column item decides the record index and which offset rule applies.
            ItemLink lastColumnItem = (ItemLink) columnItems[columnItems.Count - 1];
            short lastRecord = (short) lastColumnItem.jnf();
            int recordIndex;
            if (lastRecord != -2)
            {
                recordIndex = asie.Records().apmg((int) lastRecord).qdx();
            }
            else
            {
                recordIndex = asim;
            }
            int cellCount = this.FindCellCount(recordIndex);
            ArrayList rowOffsets = new ArrayList();

            // A value of 255 in anio or aniq means that range is unset. The inner chain either
            // keeps a single row at cellCount, widens each column by anio..anip, spreads rows over
            // aniq..anir, or remaps the columns through FindPreviousIndex.
            if ((lastColumnItem.jne() == 1) || asie.Secondary().apmg(recordIndex).qec())
            {
                if ((recordIndex == asie.Secondary().apmf() - 1) || !asie.Secondary().apmg(recordIndex).qfe() || !options.aniw())
                {
                    rowOffsets.Add(cellCount);
                }
                else if (options.anio != 255)
                {
                    ArrayList expanded = new ArrayList();
                    for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    {
                        for (int step = options.anio; step <= options.anip; step++)
                        {
                            // Example: columns [3] with anio 0 and anip 2 become [3, 4, 5].
                            expanded.Add((int) columns[columnIndex] + step);
                        }
                    }
                    columns = expanded;
                    rowOffsets.Add(cellCount);
                }
                else if (options.aniq != 255)
                {
                    // Example: cellCount 4, aniq 1 and anir 2 give the row offsets 5 and 6.
                    for (int row = cellCount + options.aniq; row <= cellCount + options.anir; row++)
                    {
                        rowOffsets.Add(row);
                    }
                }
                else
                {
                    ArrayList remapped = new ArrayList();
                    for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                    {
                        remapped.Add(this.FindPreviousIndex((int) columns[columnIndex], recordIndex, LayoutMode.Column));
                    }
                    columns = remapped;
                    rowOffsets.Add(cellCount);
                }
            }
            else if (!options.aniw())
            {
                // The upper bound Center - Top is exclusive here, so no rows are added when
                // cellCount is already at or past it.
                for (int row = cellCount; row < asie.Center - asie.Top; row++)
                {
                    rowOffsets.Add(row);
                }
            }
            else if (options.aniq != 255)
            {
                for (int row = cellCount + options.aniq; row <= cellCount + options.anir; row++)
                {
                    rowOffsets.Add(row);
                }
            }
            else
            {
                rowOffsets.Add(asie.Center - 1 - asie.Top);
            }

            // Every column is paired with every row offset, with columns in the outer loop,
            // anchored at BaseRow and Top.
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < rowOffsets.Count; rowIndex++)
                {
                    result.Add(new int[] { asie.BaseRow + (int) columns[columnIndex], asie.Top + (int) rowOffsets[rowIndex] });
                }
            }
        }

        // Reaching this point after handling column items means rowItems is empty, because the
        // case with both groups non-empty returned earlier.
        if (rowItems.Count <= 0)
        {
            return;
        }

        ArrayList rows = this.CollectGroup(rowItems, LayoutMode.Row, options.anis);
        if (rows.Count == 0)
        {
            return;
        }
        ItemLink lastRowItem = (ItemLink) rowItems[rowItems.Count - 1];
        short lastRowRecord = (short) lastRowItem.jnf();
        int rowRecord;
        if (lastRowRecord != -2)
        {
            rowRecord = asie.Records().apmg((int) lastRowRecord).qdx();
        }
        else
        {
            rowRecord = asim;
        }
        ArrayList columnOffsets = new ArrayList();

        // Mirrors the column logic with the roles swapped: aniq..anir widens the rows and
        // anio..anip ranges the columns. Unlike the column branch, there is no qec check.
        if (lastRowItem.jne() == 1)
        {
            if (!options.aniw())
            {
                columnOffsets.Add(rowRecord);
            }
            else if (options.aniq != 255)
            {
                ArrayList expanded = new ArrayList();
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    for (int step = options.aniq; step <= options.anir; step++)
                    {
                        expanded.Add((int) rows[rowIndex] + step);
                    }
                }
                rows = expanded;
                columnOffsets.Add(rowRecord);
            }
            else
            {
                ArrayList remapped = new ArrayList();
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    remapped.Add(this.FindPreviousIndex((int) rows[rowIndex], rowRecord, LayoutMode.Row));
                }
                rows = remapped;
                columnOffsets.Add(rowRecord);
            }
        }
        else if (!options.aniw())
        {
            // The bound BaseRow - 1 - Left is inclusive, unlike the exclusive bound used for rows
            // above.
            for (int column = rowRecord; column <= asie.BaseRow - 1 - asie.Left; column++)
            {
                columnOffsets.Add(column);
            }
        }
        else if (options.anio != 255)
        {
            for (int column = rowRecord + options.anio; column <= rowRecord + options.anip; column++)
            {
                columnOffsets.Add(column);
            }
        }
        else
        {
            columnOffsets.Add(asie.BaseRow - 1 - asie.Left);
        }

        // Pairs are anchored at Left and Center, with the column offsets in the outer loop.
        for (int columnIndex = 0; columnIndex < columnOffsets.Count; columnIndex++)
        {
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                result.Add(new int[] { asie.Left + (int) columnOffsets[columnIndex], asie.Center + (int) rows[rowIndex] });
            }
        }
    }

    /// <summary>
    /// Scans forward from start + 1 and returns the index just before the first block whose jma is
    /// at most limit, or the last index if none matches. Example: jma values [.., 9, 7, 5] at
    /// indices 2 to 4 with start 2 and limit 6 match at index 4, so it returns 3. An empty list
    /// returns -1.
    /// </summary>
    private int FindPreviousIndex(int start, int limit, LayoutMode mode)
    {
        ArrayList blocks = null;
        if (mode == LayoutMode.Column)
        {
            blocks = this.ColumnBlocks;
        }
        else
        {
            blocks = this.Spans;
        }
        for (int index = start + 1; index < blocks.Count; index++)
        {
            CellRecord2 record = (CellRecord2) blocks[index];
            if (record.jma <= limit)
            {
                return index - 1;
            }
        }
        return blocks.Count - 1;
    }

    /// <summary>
    /// Scans backward from start - 1 and returns the first index whose jma is at most limit, or 0
    /// if none matches.
    /// </summary>
    private int FindNextIndex(int start, int limit, LayoutMode mode)
    {
        ArrayList blocks = null;
        if (mode == LayoutMode.Column)
        {
            blocks = this.ColumnBlocks;
        }
        else
        {
            blocks = this.Spans;
        }
        for (int index = start - 1; index >= 0; index--)
        {
            CellRecord2 record = (CellRecord2) blocks[index];
            if (record.jma <= limit)
            {
                return index;
            }
        }
        return 0;
    }

    /// <summary>
    /// Unlike BuildRows, this ignores linked items and builds a grid from the column and row
    /// offsets.
    /// </summary>
    private void BuildColumns(ArrayList items, ArrayList result, bool grouped)
    {
        ArrayList columnItems = new ArrayList();
        ArrayList rowItems = new ArrayList();
        ArrayList linkedItems = new ArrayList();
        this.AppendMatches(items, columnItems, rowItems, linkedItems);
        ArrayList columns = null;
        ArrayList rows = null;

        if (columnItems.Count > 0)
        {
            columns = this.CollectGroup(columnItems, LayoutMode.Column, grouped);
        }
        if (rowItems.Count > 0)
        {
            rows = this.CollectGroup(rowItems, LayoutMode.Row, grouped);
        }

        // With neither column nor row items, every cell of the inclusive rectangle BaseRow..Right
        // by Center..Bottom is added, column by column.
        if ((columns == null) && (rows == null))
        {
            for (int column = asie.BaseRow; column <= asie.Right; column++)
            {
                for (int row = asie.Center; row <= asie.Bottom; row++)
                {
                    result.Add(new int[] { column, row });
                }
            }
            return;
        }

        bool hasColumns = (columns != null) && (columns.Count != 0);
        bool hasRows = (rows != null) && (rows.Count != 0);
        // Groups were present, but CollectGroup returned nothing for any of them, so no pairs are
        // added.
        if (!hasColumns && !hasRows)
        {
            return;
        }

        // A missing side is filled from CollectFormatIndices when its apmf count is nonzero.
        // Otherwise it becomes the single offset 0, so the other side still pairs with the anchor.
        if (columns == null)
        {
            if (asie.Secondary().apmf() != 0)
            {
                columns = this.CollectFormatIndices(LayoutMode.Column, (byte) 2);
            }
            else
            {
                columns = new ArrayList();
                columns.Add(0);
            }
        }
        if (rows == null)
        {
            if (asie.Primary().apmf() != 0)
            {
                rows = this.CollectFormatIndices(LayoutMode.Row, (byte) 2);
            }
            else
            {
                rows = new ArrayList();
                rows.Add(0);
            }
        }

        // Pairs are anchored at BaseRow and Center. The result holds columns.Count times
        // rows.Count entries.
        for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
        {
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                result.Add(new int[] { asie.BaseRow + (int) columns[columnIndex], asie.Center + (int) rows[rowIndex] });
            }
        }
    }
}
