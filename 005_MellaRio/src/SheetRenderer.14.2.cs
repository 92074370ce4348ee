/*
 * Writes a sheet's header text, row and column groups and per-cell ranges through the cell
 * accessor afoy on asif or on the host's lgb(). WriteSheetRows does the layout: it writes header
 * labels from the Fallback, Primary and Secondary record lists, then calls WriteRows, WriteRegion,
 * WriteRowGroup or WriteColumnGroup for the rows. WriteAllRecords sends each fragment in
 * FieldCollection to WriteRecord, which replaces or restyles the range of every cell position the
 * fragment lists. The small helpers pick ranges by index, parse numbers and set border flags for
 * the first, middle and last items of a run. Both writers do nothing while asit is set.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
    // Methods
    private int CountFittingColumns(int index)
    {
        // Clamps index to the last Secondary record, then counts backward from the record before
        // it, stopping at the first record where qfe() or qfh() is false. For example, with five
        // records and index 7, index becomes 4 and i runs 3, 2, 1, 0. With no records the result
        // is 0.
        int count = 0;
        if (index >= asie.Secondary().apmf())
        {
            index = asie.Secondary().apmf() - 1;
        }
        for (int i = index - 1; i >= 0; i--)
        {
            Record2 record = asie.Secondary().apmg(i);
            if (!record.qfe() || !record.qfh())
            {
                break;
            }
            count++;
        }
        return count;
    }

    private Object[] PickCellValues(int index, CellRange[] ranges)
    {
        CellRange range;
        int code;
        // Indexes 0, 1 and 2 map to ranges 0, 1 and 2 with codes 25, 26 and 27. Beyond that, odd
        // indexes repeat index 1 and even ones repeat index 2: 5 gives ranges[1] and 26, and 4
        // gives ranges[2] and 27. A negative odd index leaves a remainder of -1 in C#, so it takes
        // the even branch.
        if (index == 0)
        {
            range = ranges[0];
            code = 25;
        }
        else
        {
            if (index == 1)
            {
                range = ranges[1];
                code = 26;
            }
            else if (index == 2)
            {
                range = ranges[2];
                code = 27;
            }
            else if ((index % 2) == 1)
            {
                range = ranges[1];
                code = 26;
            }
            else
            {
                range = ranges[2];
                code = 27;
            }
        }
        // The range and the code come back as a two-element object array, so callers must cast
        // each slot.
        Object[] result = new Object[2];
        result[0] = range;
        result[1] = code;
        return result;
    }

    private int[] ParseIntArray(string[] values)
    {
        // A null or empty input gives null, not an empty array. int.Parse throws on any entry that
        // is not a valid Int32.
        if ((values == null) || (values.Length == 0))
        {
            return null;
        }
        int[] numbers = new int[values.Length];
      
        for (int i = 0; i < values.Length; i++)
        {
            numbers[i] = int.Parse(values[i]);
        }
        return numbers;
    }

    private void SetBorderEdges(CellStyle2 style, int index, int first, int last)
    {
        // Every flag is cleared first, so only the flags chosen below stay set. With first 0 and
        // last 2, index 0 gets tbg and tbl, 1 gets tbl and tbk, and 2 gets tbh and tbk. A one-item
        // run gets tbg and tbh. An index outside the run is treated as a middle item.
        style.tbg = false;
        style.tbh = false;
        style.tbk = false;
        style.tbl = false;
        if (index == first)
        {
            style.tbg = true;
            if (index == last)
            {
                style.tbh = true;
            }
            else
            {
                style.tbl = true;
            }
        }
        else if (index == last)
        {
            style.tbh = true;
            style.tbk = true;
        }
        else
        {
            style.tbl = true;
            style.tbk = true;
        }
    }

    private void SetBorderSides(CellStyle2 style, int index, int first, int last)
    {
        // Same first, middle and last scheme as SetBorderEdges, on the other four flags: first
        // gets tbi, last gets tbj, and tbn and tbm link to the next and previous items.
        style.tbi = false;
        style.tbj = false;
        style.tbm = false;
        style.tbn = false;
        if (index == first)
        {
            style.tbi = true;
            if (index == last)
            {
                style.tbj = true;
            }
            else
            {
                style.tbn = true;
            }
        }
        else if (index == last)
        {
            style.tbj = true;
            style.tbm = true;
        }
        else
        {
            style.tbm = true;
            style.tbn = true;
        }
    }

    private void WriteSheetRows()
    {
        if (asit)
        {
            return;
        }
        int left = asie.Left;
        int top = asie.Top;
        int colFirst = asie.Center;
        int baseRow = asie.BaseRow;
        if (asis)
        {
            // A single Fallback record has its qea() text placed at column colFirst when Primary
            // is empty, otherwise at top.
            if (asie.Fallback().apmf() == 1)
            {
                if (asie.Primary().apmf() == 0)
                {
                    asif.afoy(left, colFirst, false).tpy(asie.Fallback().apmg(0).qea());
                }
                else
                {
                    asif.afoy(left, top, false).tpy(asie.Fallback().apmg(0).qea());
                }
            }
            if (asie.Primary().apmf() == 0)
            {
                if (isRowMode && (asie.Fallback().apmf() != 0))
                {
                    if (asie.CurrentCell() != null)
                    {
                        asif.afoy(left, colFirst, false).tpy(RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        asif.afoy(left + 1, colFirst, false).tpy(RecordTableEnumerator.b("", 6));
                    }
                }
            }
            else if (asie.AutoFit)
            {
                asif.afoy(left, colFirst, false).tpy(RecordTableEnumerator.b("", 6));
                if (isRowMode)
                {
                    WriteRows(left + 1, colFirst);
                }
            }
            else if (isRowMode)
            {
                WriteRows(left, colFirst);
            }
        }
        else if (isRowMode)
        {
            WriteRows(left, colFirst);
        }

        // With no Secondary records, only the optional pending group is written and the method
        // returns, skipping the header loop, WriteRegion and the entry groups.
        if (asie.Secondary().apmf() == 0)
        {
            if (isRowMode && (asie.Fallback().apmf() != 0))
            {
                asif.afoy(baseRow, top, false).tpy(RecordTableEnumerator.b("", 6));
                if (asir)
                {
                    WriteRowGroup(baseRow, colFirst, null, PendingRecords);
                }
                else
                {
                    WriteColumnGroup(baseRow, colFirst, null, PendingRecords);
                }
            }
            return;
        }

        bool stop = false;
        int row = 0;
        string text = string.Empty;
        // row is used only when Primary is empty. It moves one column right when there is no
        // current cell and IsDirty2() holds.
        if ((asie.CurrentCell() == null) && asie.IsDirty2())
        {
            row = left + 1;
        }
        else
        {
            row = left;
        }
        for (int i = 0; i < asie.Secondary().apmf(); i++)
        {
            // Once a record's qfh() is true, every later record is skipped, because stop is no
            // longer updated.
            if (stop && (i > 0))
            {
                continue;
            }
            stop = asie.Secondary().apmg(i).qfh();
            // The first slot always gets a label from RecordTableEnumerator instead of the
            // record's own qdy() text.
            if (i <= 0)
            {
                text = RecordTableEnumerator.b("", 6);
            }
            else
            {
                text = asie.Secondary().apmg(i).qdy();
            }
            if (asie.Primary().apmf() == 0)
            {
                asif.afoy(row, top + i, false).tpy(text);
            }
            else if (asie.IsExpanded3())
            {
                if ((asie.Primary().apmf() == 1) && (asie.Primary().apmg(0).qda == -2) && asie.IsHidden2)
                {
                    asif.afoy(left, top + i, false).tpy(text);
                }
                else
                {
                    // Equals left plus the Primary count, so three Primary records put the text in
                    // column left + 3.
                    asif.afoy(left + 1 + asie.Primary().apmf() - 1, top + i, false).tpy(text);
                }
            }
        }

        if (isRowMode)
        {
            WriteRegion(baseRow, top);
        }

        if (asin && asiq)
        {
            // The first pass handles non-blank entries where jmj() and jmi() are both false. The
            // second pass then calls jmh() on every entry whose jmi() is still false. The method
            // returns without writing column groups.
            for (int n = 0; n < RowEntries.Count; n++)
            {
                CellRecord2 entry = (CellRecord2)RowEntries[n];
                if ((entry.jmb != RecordKind.Blank) && !entry.jmj() && !entry.jmi())
                {
                    RangeHasData(entry, asie.Secondary());
                    entry.jmh();
                }
            }
            for (int r = 0; r < RowEntries.Count; r++)
            {
                CellRecord2 entry = (CellRecord2)RowEntries[r];
                if (!entry.jmi())
                {
                    entry.jmh();
                }
            }
            return;
        }

        for (int t = 0; t < RowEntries.Count; t++)
        {
            CellRecord2 entry = (CellRecord2)RowEntries[t];
            if (entry.jmb != RecordKind.Blank)
            {
                // The row offset is the entry's position in RowEntries, so blank entries leave
                // empty rows.
                WriteColumnGroup(baseRow + t, colFirst, entry, entry.jmc);
            }
        }
    }

    private void WriteAllRecords()
    {
        if (asit)
        {
            return;
        }
        else
        {
            int index = 0;
            // Fragments are written in collection order, and Count is read again before each one.
            while (index < asie.FieldCollection.Count)
            {
                Fragment task = asie.FieldCollection.aept(index);
                WriteRecord(task);
                index++;
            }
            return;
        }
    }

    private void WriteRecord(Fragment fragment)
    {
        Cell cell = null;
        CellRange range = null;
        CellRange style = fragment.aepr();
        int kind = fragment.aepo;
        // Each item is an int array whose first two values are the row and column passed to afoy.
        ArrayList positions = BuildIndexTable(fragment.aepq);
        for (int i = 0; i < positions.Count; i++)
        {
            cell = asie.Host.tab.lgb().afoy(((int[]) positions[i])[0], ((int[]) positions[i])[1], false);
            // Kind 1 builds a range holding the cell's current tqf() content and then applies the
            // fragment's style, if there is one. Kind 0 puts in a fresh, empty range. Any other
            // kind leaves the cell unchanged.
            if (kind == 1)
            {
                range = new CellRange(asie.Host.tab.lfy());
                range.anwa(cell.tqf());
                if (style != null)
                {
                    CellPainter.hap(range, style);
                }
                cell.tpx(range);
            }
            else if (kind == 0)
            {
                cell.tpx(new CellRange(asie.Host.tab.lfy()));
            }
        }
    }
}
