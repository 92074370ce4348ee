/*
 * Turns a list of ranges into (row, column) pairs, each a two-element int array appended to the
 * caller's result list. BuildLayout and BuildBands both split the input with CollectRanges into
 * row, column and formula groups. They then combine offsets from CollectDependencies with base
 * positions read from atos fields. BuildLayout chooses between one cell and a cross product based
 * on the format's pivot flag, Rotation and HorizontalAlign, and uses ResolveIndex to walk
 * cellRecords or hiddenRecords forward. BuildBands emits a whole grid when there are no row or
 * column ranges, and otherwise crosses row offsets with column offsets.
 */
using System.Collections;

internal partial class SheetRecordWriter2
{
    private void BuildLayout(ArrayList ranges, ArrayList result, ExtendedFormat format)
    {
        ArrayList rowRanges = new ArrayList();
        ArrayList columnRanges = new ArrayList();
        ArrayList formulaRanges = new ArrayList();
        CollectRanges(ranges, rowRanges, columnRanges, formulaRanges);

        // With no grouped ranges, at most one fallback pair is added. This needs an empty input
        // list, an OutlineLevel of 8 and aonc of 0, and the aqsf counts of gbd, gbe and gbg then
        // pick the corner.
        if (rowRanges.Count == 0 && columnRanges.Count == 0 && formulaRanges.Count == 0)
        {
            if (ranges.Count != 0 || format.OutlineLevel() != 8 || format.aonc != 0)
            {
                return;
            }
            if (atos.gbe().aqsf() == 0 && atos.gbd().aqsf() > 0 && atos.gbg().aqsf() == 1)
            {
                result.Add(new int[] { atos.fyq, atos.fyn });
                return;
            }
            if (atos.gbd().aqsf() == 0 && atos.gbe().aqsf() > 0 && atos.gbg().aqsf() == 1)
            {
                result.Add(new int[] { atos.fyl, atos.fyr });
                return;
            }
            // Reaching here with gbd and gbe both nonzero, or with gbg not 1, adds nothing.
            if (atos.gbd().aqsf() == 0 && atos.gbe().aqsf() == 0)
            {
                result.Add(new int[] { atos.fyl, atos.fyn });
            }
            return;
        }

        // Formula ranges take priority: each adds one pair and the method returns without looking
        // at row or column ranges.
        if (formulaRanges.Count > 0)
        {
            for (int index = 0; index < formulaRanges.Count; index++)
            {
                int sheetIndex = ((CellArray)formulaRanges[index]).jue();
                // A jue of -2 marks a range with no sheet entry; it is skipped rather than looked
                // up.
                if (sheetIndex == -2)
                {
                    continue;
                }
                int cellIndex = atos.gbi().aqse(sheetIndex).qmx();
                // Example: fyl 10, gbf().aqsf() 3 and cellIndex 5 give row 10 - 1 - 3 + 5 = 12,
                // paired with column fyn + 1.
                result.Add(new int[] { atos.fyl - 1 - atos.gbf().aqsf() + cellIndex, atos.fyn + 1 });
            }
            return;
        }

        // Mixed row and column ranges produce nothing, so at most one of the two blocks below
        // runs.
        if (rowRanges.Count > 0 && columnRanges.Count > 0)
        {
            return;
        }

        if (rowRanges.Count > 0)
        {
            ArrayList rows = CollectDependencies(rowRanges, LayoutMode.COLUMN, format.aonl);
            if (rows.Count == 0)
            {
                return;
            }
            short lastIndex = (short)((CellArray)rowRanges[rowRanges.Count - 1]).jue();
            // Only the last range decides the position; when its jue is -2, atpa is used instead.
            int position = lastIndex != -2 ? atos.gbi().aqse(lastIndex).qmx() : atpa;
            int start = CountCellsUpTo(position);
            ArrayList columns = new ArrayList();

            // A jud of 1 on the last range, or qnb at the position, yields a single start column
            // unless the pivot branches below widen the rows or the columns.
            if (((CellArray)rowRanges[rowRanges.Count - 1]).jud() == 1 || atos.gbe().aqse(position).qnb())
            {
                if (position == atos.gbe().aqsf() - 1 || !atos.gbe().aqse(position).qmv())
                {
                    columns.Add(start);
                }
                else if (!format.IsPivot())
                {
                    columns.Add(start);
                }
                else if (format.Rotation != 255)
                {
                    ArrayList shifted = new ArrayList();
                    for (int index = 0; index < rows.Count; index++)
                    {
                        // Each row is expanded across offsets Rotation..aoni inclusive; rows {2}
                        // with Rotation 1 and aoni 3 become {3, 4, 5}.
                        for (int offset = format.Rotation; offset <= format.aoni; offset++)
                        {
                            shifted.Add((int)rows[index] + offset);
                        }
                    }
                    rows = shifted;
                    columns.Add(start);
                }
                else if (format.HorizontalAlign != 255)
                {
                    // The bounds are inclusive; HorizontalAlign 0 and aonk 2 with start 4 add
                    // columns 4, 5 and 6.
                    for (int column = start + format.HorizontalAlign; column <= start + format.aonk; column++)
                    {
                        columns.Add(column);
                    }
                }
                else
                {
                    ArrayList resolved = new ArrayList();
                    for (int index = 0; index < rows.Count; index++)
                    {
                        resolved.Add(ResolveIndex((int)rows[index], position, LayoutMode.COLUMN));
                    }
                    rows = resolved;
                    columns.Add(start);
                }
            }
            else if (!format.IsPivot())
            {
                // Non-pivot formats take every column from start up to, but not including, fyr -
                // fyn.
                for (int column = start; column < atos.fyr - atos.fyn; column++)
                {
                    columns.Add(column);
                }
            }
            else if (format.HorizontalAlign != 255)
            {
                for (int column = start + format.HorizontalAlign; column <= start + format.aonk; column++)
                {
                    columns.Add(column);
                }
            }
            else
            {
                // Pivot formats without HorizontalAlign get only the last column, fyr - 1 - fyn.
                columns.Add(atos.fyr - 1 - atos.fyn);
            }

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                {
                    // Row offsets are based on fyq and column offsets on fyn; the cross product
                    // adds rows × columns pairs.
                    result.Add(new int[] { atos.fyq + (int)rows[rowIndex], atos.fyn + (int)columns[columnIndex] });
                }
            }
        }

        if (columnRanges.Count > 0)
        {
            ArrayList columns = CollectDependencies(columnRanges, LayoutMode.ROW, format.aonl);
            if (columns.Count == 0)
            {
                return;
            }
            short lastIndex = (short)((CellArray)columnRanges[columnRanges.Count - 1]).jue();
            int position = lastIndex != -2 ? atos.gbi().aqse(lastIndex).qmx() : atpa;
            ArrayList rows = new ArrayList();

            // Mirrors the row block with the axes swapped; here Rotation widens rows and
            // HorizontalAlign widens columns.
            if (((CellArray)columnRanges[columnRanges.Count - 1]).jud() == 1)
            {
                if (!format.IsPivot())
                {
                    rows.Add(position);
                }
                else if (format.HorizontalAlign != 255)
                {
                    ArrayList shifted = new ArrayList();
                    for (int index = 0; index < columns.Count; index++)
                    {
                        for (int offset = format.HorizontalAlign; offset <= format.aonk; offset++)
                        {
                            shifted.Add((int)columns[index] + offset);
                        }
                    }
                    columns = shifted;
                    rows.Add(position);
                }
                else
                {
                    ArrayList resolved = new ArrayList();
                    for (int index = 0; index < columns.Count; index++)
                    {
                        resolved.Add(ResolveIndex((int)columns[index], position, LayoutMode.ROW));
                    }
                    columns = resolved;
                    rows.Add(position);
                }
            }
            else if (!format.IsPivot())
            {
                // Inclusive range; position 2, fyq 10 and fyl 5 add rows 2, 3 and 4.
                for (int row = position; row <= atos.fyq - 1 - atos.fyl; row++)
                {
                    rows.Add(row);
                }
            }
            else if (format.Rotation != 255)
            {
                for (int row = position + format.Rotation; row <= position + format.aoni; row++)
                {
                    rows.Add(row);
                }
            }
            else
            {
                rows.Add(atos.fyq - 1 - atos.fyl);
            }

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
                {
                    // This block offsets from fyl and fyr, unlike the row block, which uses fyq
                    // and fyn.
                    result.Add(new int[] { atos.fyl + (int)rows[rowIndex], atos.fyr + (int)columns[columnIndex] });
                }
            }
        }
    }

    /// <summary>
    /// Scans forward from start + 1 and returns the index just before the first record whose jsz is
    /// at or below limit. For example, start 2 with jsz 7 at index 3 and jsz 4 at index 4, with
    /// limit 5, returns 3. If no record matches, or start + 1 is already past the end, the last
    /// index is returned.
    /// </summary>
    private int ResolveIndex(int start, int limit, LayoutMode mode)
    {
        ArrayList records = mode == LayoutMode.COLUMN ? cellRecords : hiddenRecords;
        for (int index = start + 1; index < records.Count; index++)
        {
            CellInfo info = (CellInfo)records[index];
            if (info.jsz <= limit)
            {
                return index - 1;
            }
        }
        return records.Count - 1;
    }

    /// <summary>
    /// Scans backward from start - 1 for the nearest record whose jsz is at or below limit, and
    /// falls back to 0 when none does or start is 0.
    /// </summary>
    private int FindSegmentIndex(int start, int limit, LayoutMode mode)
    {
        ArrayList records = mode == LayoutMode.COLUMN ? cellRecords : hiddenRecords;
        for (int index = start - 1; index >= 0; index--)
        {
            CellInfo info = (CellInfo)records[index];
            if (info.jsz <= limit)
            {
                return index;
            }
        }
        return 0;
    }

    /// <summary>
    /// includeDependents is passed straight to CollectDependencies for both axes.
    /// </summary>
    private void BuildBands(ArrayList ranges, ArrayList result, bool includeDependents)
    {
        ArrayList rowRanges = new ArrayList();
        ArrayList columnRanges = new ArrayList();
        ArrayList formulaRanges = new ArrayList();
        CollectRanges(ranges, rowRanges, columnRanges, formulaRanges);
        ArrayList rows = null;
        ArrayList columns = null;

        if (rowRanges.Count > 0)
        {
            rows = CollectDependencies(rowRanges, LayoutMode.COLUMN, includeDependents);
        }
        if (columnRanges.Count > 0)
        {
            columns = CollectDependencies(columnRanges, LayoutMode.ROW, includeDependents);
        }

        // Null means that axis had no ranges at all, which differs from an empty dependency list.
        // With neither axis, and formula ranges ignored here, the full rectangle fyq..fym by
        // fyr..fyo is emitted inclusively.
        if (rows == null && columns == null)
        {
            for (int row = atos.fyq; row <= atos.fym; row++)
            {
                for (int column = atos.fyr; column <= atos.fyo; column++)
                {
                    result.Add(new int[] { row, column });
                }
            }
            return;
        }

        // Ranges that were present but resolved to nothing on every given axis add no pairs.
        if ((rows == null || rows.Count == 0) && (columns == null || columns.Count == 0))
        {
            return;
        }

        // A missing axis is filled from CollectReferences with mode 2 when gbe has entries;
        // otherwise a single offset 0 keeps the cross product non-empty.
        if (rows == null)
        {
            if (atos.gbe().aqsf() != 0)
            {
                rows = CollectReferences(LayoutMode.COLUMN, (byte)2);
            }
            else
            {
                rows = new ArrayList();
                rows.Add(0);
            }
        }
        if (columns == null)
        {
            if (atos.gbd().aqsf() != 0)
            {
                columns = CollectReferences(LayoutMode.ROW, (byte)2);
            }
            else
            {
                columns = new ArrayList();
                columns.Add(0);
            }
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                // Every row offset is paired with every column offset, relative to fyq and fyr.
                result.Add(new int[] { atos.fyq + (int)rows[rowIndex], atos.fyr + (int)columns[columnIndex] });
            }
        }
    }
}
