/*
 * Writes one row of a grouped table into a sheet. WriteRowGroup and WriteColumnGroup walk the
 * entry list Cells, narrow the item list for each entry, resolve a value and store it at row and
 * column + index through asif.afoy. Some header entries copy the text of an earlier matching cell
 * in the same row instead of resolving a new value. InitializeTables fills Cells: it points
 * Records, Entries and Blocks at new lists before each EncodeRowRecords call, and AddIndexRow and
 * AddIndexRowWithItems add to whichever lists those fields hold at that moment. NormalizeEmpty
 * swaps one resolved value for a configured label or zero.
 */
using System.Collections;

internal partial class SheetRenderer
{
    private void WriteRowGroup(int row, int column, CellRecord2 parent, ArrayList items)
    {
        // A parent whose range already has data along the secondary axis produces no output for
        // this row.
        if (parent != null && RangeHasData(parent, asie.Secondary()))
        {
            return;
        }
        CellList primary = asie.Primary();
        if (parent != null)
        {
            if (parent.jmb == RecordKind.Blank)
            {
                return;
            }
            // A data parent is written only when jmd has reached the length of jme or jma is the
            // last level. For example, with jme of length 3, jma 2 passes, but jma 1 with jmd 0
            // returns.
            if (parent.jmb == RecordKind.Data && parent.jmd < parent.jme.Length && parent.jma != parent.jme.Length - 1)
            {
                return;
            }
            // From here on only the parent's items are used; the flag is true when the layout is
            // Rows.
            items = FilterEntries(items, parent, asil == LayoutMode.Rows, asie.Secondary());
        }
        // With no entries, the whole item set resolves to one value, written at the starting
        // column.
        if (Cells == null || Cells.Count == 0)
        {
            object value = ResolveNode(null, null, items, true, ResolveStyle(parent, null), 0, null);
            value = NormalizeEmpty(value);
            asif.afoy(row, column, false).tqf(value);
            return;
        }
        for (int index = 0; index < Cells.Count; index++)
        {
            CellRecord2 current = (CellRecord2)Cells[index];
            // To find a label, the search moves left from the current entry. The first cell that
            // is non-null, fails tqc and is not matched by avrs supplies its text through tqr. The
            // search fills seen and matchIndex, and both go to aepz when no label is found.
            if (current.jmi())
            {
                ArrayList seen = new ArrayList();
                string label = null;
                int matchIndex = 0;
                if (primary.apmf() > 0 && primary.apmg(0).qed())
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellRecord2 record = (CellRecord2)Cells[index];
                        if (!record.jmh() || record.jma != 0)
                        {
                            continue;
                        }
                        Cell cell = asif.afoy(row, column + previous);
                        if (cell == null || cell.tqc() || RecordMatcher.avrs(seen, cell, ref matchIndex))
                        {
                            continue;
                        }
                        label = cell.tqr();
                        break;
                    }
                }
                else
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellRecord2 record = (CellRecord2)Cells[index];
                        if (record.jmh())
                        {
                            continue;
                        }
                        Cell cell = asif.afoy(row, column + previous);
                        if (cell == null || cell.tqc() || RecordMatcher.avrs(seen, cell, ref matchIndex))
                        {
                            continue;
                        }
                        label = cell.tqr();
                        break;
                    }
                }
                if (label != null)
                {
                    asif.afoy(row, column + index, false).tpy(label);
                }
                else
                {
                    asif.afoy(row, column + index, false).tqf(RecordFactory2.aepz(ResolveStyle(parent, current).qey(), matchIndex, seen, false));
                }
            }
            else if (!current.jmh())
            {
                // When the entry's range has data along the primary axis, its shared records are
                // resolved as a list. Otherwise the items are filtered and resolved as in the
                // empty case.
                if (RangeHasData(current, asie.Primary()))
                {
                    ArrayList shared = CollectSharedRecords(items, current, asil == LayoutMode.Columns, asie.Primary());
                    asif.afoy(row, column + index, false).tqf(ResolveList(shared, true, parent, current));
                }
                else
                {
                    ArrayList filtered = FilterEntries(items, current, asil == LayoutMode.Columns, asie.Primary());
                    object value = ResolveNode(null, null, filtered, true, ResolveStyle(parent, current), 0, null);
                    value = NormalizeEmpty(value);
                    asif.afoy(row, column + index, false).tqf(value);
                }
            }
            else
            {
                ArrayList seen = new ArrayList();
                string label = null;
                int matchIndex = 0;
                // depth is the entry's level. It selects which level of the primary list decides
                // how the search runs.
                int depth = current.jma;
                // The first test short-circuits, so apmg(depth + 1) is read only when a deeper
                // level exists.
                if (depth != primary.apmf() - 1 && primary.apmg(depth + 1).qed())
                {
                    // Only jmh entries whose jme values agree with the current entry on levels 0
                    // through depth are considered. For example, at depth 1, {2,5,…} matches
                    // {2,5,7} but not {2,4,7}.
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellRecord2 record = (CellRecord2)Cells[previous];
                        if (!record.jmh())
                        {
                            continue;
                        }
                        bool matches = true;
                        for (int level = 0; level <= depth; level++)
                        {
                            if (current.jme[level] != record.jme[level])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (!matches)
                        {
                            continue;
                        }
                        Cell cell = asif.afoy(row, column + previous);
                        if (cell == null || cell.tqc() || RecordMatcher.avrs(seen, cell, ref matchIndex))
                        {
                            continue;
                        }
                        label = cell.tqr();
                        break;
                    }
                }
                else
                {
                    // In this branch the search ends at the first jmh entry it reaches. Only the
                    // run of non-jmh entries directly to the left can supply a label.
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellRecord2 record = (CellRecord2)Cells[previous];
                        if (record.jmh())
                        {
                            break;
                        }
                        bool matches = true;
                        for (int level = 0; level <= depth; level++)
                        {
                            if (current.jme[level] != record.jme[level])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (!matches)
                        {
                            continue;
                        }
                        Cell cell = asif.afoy(row, column + previous);
                        if (cell == null || cell.tqc() || RecordMatcher.avrs(seen, cell, ref matchIndex))
                        {
                            continue;
                        }
                        label = cell.tqr();
                        break;
                    }
                }
                // The label, when found, is written as text through tpy. Otherwise aepz builds the
                // value from the style's qey, matchIndex and seen.
                if (label != null)
                {
                    asif.afoy(row, column + index, false).tpy(label);
                }
                else
                {
                    asif.afoy(row, column + index, false).tqf(RecordFactory2.aepz(ResolveStyle(parent, current).qey(), matchIndex, seen, false));
                }
            }
        }
    }

    private object NormalizeEmpty(object value)
    {
        // A value is replaced only when it equals the result of this b call and asie.IsEnabled()
        // holds. It becomes Label3, or 0 when Label3 equals that same result.
        if (value != null
            && value.Equals((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            && asie.IsEnabled())
        {
            if (asie.Label3().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            {
                value = 0;
            }
            else
            {
                value = asie.Label3();
            }
        }
        return value;
    }

    private void WriteColumnGroup(int row, int column, CellRecord2 parent, ArrayList items)
    {
        // asjd takes the offset from BaseRow before any early return, so it is set even when
        // nothing is written.
        asjd = row - asie.BaseRow;
        Record2 style = null;
        ArrayList entries = null;
        if (parent != null)
        {
            if (parent.jmb == RecordKind.Blank)
            {
                return;
            }
            // Without passed items, the parent must be non-jmh and its jmf level must be within
            // the secondary count. The bounds test runs before apmg, and that level's qfd must
            // hold. Only then is PendingRecords filtered under the parent.
            if (items == null)
            {
                if (parent.jmh())
                {
                    return;
                }
                if (parent.jmf() >= asie.Secondary().apmf())
                {
                    return;
                }
                if (!asie.Secondary().apmg(parent.jmf()).qfd())
                {
                    return;
                }
                items = FilterEntries(PendingRecords, parent, asil == LayoutMode.Rows, asie.Secondary());
            }
        }
        if (Cells == null || Cells.Count == 0)
        {
            style = ResolveStyle(parent, null);
            // A null style means the cell is left unwritten.
            if (style == null)
            {
                return;
            }
            object value = ResolveNode(null, null, items, true, style, 0, null);
            value = NormalizeEmpty(value);
            asif.afoy(row, column, false).tqf(value);
            return;
        }
        for (int index = 0; index < Cells.Count; index++)
        {
            CellRecord2 current = (CellRecord2)Cells[index];
            style = ResolveStyle(parent, current);
            if (style == null)
            {
                continue;
            }
            // Each entry filters either the passed or derived items, or, when there are none,
            // PendingRecords, along the primary axis.
            if (items != null)
            {
                entries = FilterEntries(items, current, asil == LayoutMode.Columns, asie.Primary());
            }
            else
            {
                entries = FilterEntries(PendingRecords, current, asil == LayoutMode.Columns, asie.Primary());
            }
            // Unlike the empty case, which passes 0 and null, the entry index and the entry itself
            // go to ResolveNode.
            object value = ResolveNode(null, null, entries, true, style, index, current);
            value = NormalizeEmpty(value);
            asif.afoy(row, column + index, false).tqf(value);
        }
    }

    private void AddIndexRow(int[] indexes)
    {
        // Records keeps a clone of the index array, so later changes to indexes do not reach the
        // stored row. Blocks is handed to the new block record that is added to it.
        Records.Add(indexes.Clone());
        Entries.Add(new CellRecord2(indexes));
        Blocks.Add(new CellRecord2(indexes, Blocks));
    }

    private void AddIndexRowWithItems(int[] indexes, ArrayList items)
    {
        Records.Add(indexes.Clone());
        Entries.Add(new CellRecord2(indexes, items, true));
        Blocks.Add(new CellRecord2(indexes, Blocks));
    }

    private void InitializeTables()
    {
        // hasFlag is not reset between the two loops. A qdt record in the secondary list therefore
        // also sets the flag for the primary encoding.
        bool hasFlag = false;
        if (asie.Secondary().apmf() > 0)
        {
            // The header has four leading slots and one slot per level, and each level slot is set
            // to 32767. With two levels, for example, the length is 6 and slots 4 and 5 are set.
            int[] rowHeader = new int[4 + asie.Secondary().apmf()];
            for (int i = 0; i < asie.Secondary().apmf(); i++)
            {
                Record2 record = asie.Secondary().apmg(i);
                if (record.qdt())
                {
                    hasFlag = true;
                }
                rowHeader[4 + i] = 32767;
            }
            // Bit 4096 of slot 3 is set only when the layout matches this axis.
            if (asil == LayoutMode.Rows)
            {
                rowHeader[3] |= 4096;
            }
            // Redirecting the shared fields makes EncodeRowRecords fill the row tables. asie.Rows,
            // RowEntries and ColumnBlocks keep those lists after the fields are redirected again
            // below.
            asie.Rows = Records = new ArrayList();
            RowEntries = Entries = new ArrayList();
            ColumnBlocks = Blocks = new ArrayList();
            EncodeRowRecords(asig, asie.Secondary(), rowHeader, 0, hasFlag);
        }
        else
        {
            // Without secondary levels, Entries, Blocks and RowEntries are left as they were.
            asie.Rows = Records = new ArrayList();
            ColumnBlocks = new ArrayList();
        }

        if (asie.Primary().apmf() > 0)
        {
            int[] columnHeader = new int[4 + asie.Primary().apmf()];
            for (int i = 0; i < asie.Primary().apmf(); i++)
            {
                Record2 record = asie.Primary().apmg(i);
                if (record.qdt())
                {
                    hasFlag = true;
                }
                columnHeader[4 + i] = 32767;
            }
            if (asil == LayoutMode.Columns)
            {
                columnHeader[3] |= 4096;
            }
            // Cells aliases the new Entries list, so the write methods iterate what this encoding
            // adds.
            asie.Columns = Records = new ArrayList();
            Cells = Entries = new ArrayList();
            Spans = Blocks = new ArrayList();
            EncodeRowRecords(RowTableB, asie.Primary(), columnHeader, 0, hasFlag);
        }
        else
        {
            // Cells is not assigned here. The write methods treat a null or empty Cells as the
            // single-value case.
            asie.Columns = Records = new ArrayList();
            Spans = new ArrayList();
        }
    }

    private int ResolveSkipCount()
    {
        // Returns 0 for the ten listed percentage, running-total and index kinds, and 1 for any
        // other kind.
        switch (asie.Kind())
        {
            case CellKind.Percent:
            case CellKind.PercentDifference:
            case CellKind.RunningTotal:
            case CellKind.PercentOfRow:
            case CellKind.PercentOfColumn:
            case CellKind.PercentOfTotal:
            case CellKind.Index:
            case CellKind.PercentOfParentRow:
            case CellKind.PercentOfParentColumn:
            case CellKind.PercentOfParent:
                return 0;
        }
        return 1;
    }
}
