/*
 * Fills worksheet cells for one row of a row-and-column layout. WriteLayout and WriteCellLayout go
 * through the colSpans list and write each cell through atot.agpo. Some spans are filled from
 * cells written earlier in the same row. The rest are filled by collecting matching values and
 * reading one object value from them. ReplaceBlankValue post-processes results that are an empty
 * string. InitializeBuffers must run first: it points labelList, exitList and entryList at fresh
 * lists that AddEntry appends to, and those same lists become the row collections (columnRecords,
 * cellRecords) or the column collections (colSpans, hiddenRecords) that the writers read.
 */
using System.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Writes the values of one row of the layout into the worksheet.
    /// </summary>
    private void WriteLayout(int row, int column, CellInfo info, ArrayList values)
    {
        // This atqk overload takes the row block list and returns a bool; when it is true the
        // whole row is skipped.
        if (info != null && atqk(info, atos.gbe()))
            return;

        RecordList2 columnList = atos.gbd();

        if (info != null)
        {
            if (info.jta == BorderSide.Hidden)
                return;
            // A None row is skipped unless jtc has reached jtd.Length or jsz is the last index of
            // jtd.
            if (info.jta == BorderSide.None && info.jtc < info.jtd.Length && info.jsz != info.jtd.Length - 1)
                return;
            // Narrows values to those matching info; the flag passed is true only in Row mode.
            values = CollectMatches(values, info, atoz == LayoutMode.Row, atos.gbe());
        }

        // With no column spans, one value for the whole row goes into the cell at row and column.
        if (colSpans == null || colSpans.Count == 0)
        {
            object total = ReadObjectValue(null, null, values, true, atqk(info, (CellInfo)null), 0, null);
            total = ReplaceBlankValue(total);
            atot.agpo(row, column, false).SetObjectValue(total);
            return;
        }

        for (int index = 0; index < colSpans.Count; index++)
        {
            CellInfo span = (CellInfo)colSpans[index];

            // A jth span is filled from cells already written to its left in this row, scanning
            // backward from index - 1.
            if (span.jth())
            {
                ArrayList collected = new ArrayList();
                string text = null;
                int count = 0;

                // If the first column block reports qmi, only jtg spans at jsz 0 contribute;
                // otherwise only non-jtg spans contribute.
                if (columnList.Count() > 0 && columnList.aqse(0).qmi())
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellInfo other = (CellInfo)colSpans[previous];
                        if (!other.jtg() || other.jsz != 0)
                            continue;

                        Cell5 cell = atot.agpi(row, column + previous);
                        // Null and blank cells are passed over; the first cell for which
                        // CollectValues returns false stops the scan, and its display text is
                        // used.
                        if (cell != null && !cell.IsBlank() && !ResultBuilder.CollectValues(collected, cell, ref count))
                        {
                            text = cell.DisplayText();
                            break;
                        }
                    }
                }
                else
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellInfo other = (CellInfo)colSpans[previous];
                        if (other.jtg())
                            continue;

                        Cell5 cell = atot.agpi(row, column + previous);
                        if (cell != null && !cell.IsBlank() && !ResultBuilder.CollectValues(collected, cell, ref count))
                        {
                            text = cell.DisplayText();
                            break;
                        }
                    }
                }

                // Text found by the scan wins; otherwise the aggregate is built from the block's
                // qnv, the count and the collected values.
                if (text != null)
                    atot.agpo(row, column + index, false).SetStringValue(text);
                else
                    atot.agpo(row, column + index, false).SetObjectValue(RangeFactory.afpt(atqk(info, span).qnv(), count, collected, false));
            }
            else if (span.jtg())
            {
                ArrayList collected = new ArrayList();
                string text = null;
                int count = 0;
                // A jtg span looks back at spans whose jtd agrees at every position 0 through jsz.
                // For example, with level 1, jtd {2,5,…} matches {2,5,…} but not {2,6,…}. Every
                // jtd array scanned must therefore hold at least level + 1 entries.
                int level = span.jsz;
                bool matches = true;

                // When the next column level reports qmi, every earlier jtg span is checked and
                // non-jtg spans are passed over.
                if (level != columnList.Count() - 1 && columnList.aqse(level + 1).qmi())
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellInfo other = (CellInfo)colSpans[previous];
                        if (!other.jtg())
                            continue;

                        matches = true;
                        for (int position = 0; position <= level; position++)
                        {
                            if (span.jtd[position] != other.jtd[position])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (!matches)
                            continue;

                        Cell5 cell = atot.agpi(row, column + previous);
                        if (cell != null && !cell.IsBlank() && !ResultBuilder.CollectValues(collected, cell, ref count))
                        {
                            text = cell.DisplayText();
                            break;
                        }
                    }
                }
                else
                {
                    for (int previous = index - 1; previous >= 0; previous--)
                    {
                        CellInfo other = (CellInfo)colSpans[previous];
                        // In this branch the scan looks only at non-jtg spans and stops at the
                        // first jtg span it meets.
                        if (other.jtg())
                            break;

                        matches = true;
                        for (int position = 0; position <= level; position++)
                        {
                            if (span.jtd[position] != other.jtd[position])
                            {
                                matches = false;
                                break;
                            }
                        }
                        if (!matches)
                            continue;

                        Cell5 cell = atot.agpi(row, column + previous);
                        if (cell != null && !cell.IsBlank() && !ResultBuilder.CollectValues(collected, cell, ref count))
                        {
                            text = cell.DisplayText();
                            break;
                        }
                    }
                }

                if (text != null)
                    atot.agpo(row, column + index, false).SetStringValue(text);
                else
                    atot.agpo(row, column + index, false).SetObjectValue(RangeFactory.afpt(atqk(info, span).qnv(), count, collected, false));
            }
            else if (atqk(span, atos.gbd()))
            {
                // Spans accepted by the bool atqk overload take their value from ResolveUnused
                // over the collected records.
                ArrayList records = CollectRecords(values, span, atoz == LayoutMode.Column, atos.gbd());
                atot.agpo(row, column + index, false).SetObjectValue(ResolveUnused(records, true, info, span));
            }
            else
            {
                // Here the mode flag is true in Column mode, the opposite dimension to the row
                // filter above.
                ArrayList matchList = CollectMatches(values, span, atoz == LayoutMode.Column, atos.gbd());
                object value = ReadObjectValue(null, null, matchList, true, atqk(info, span), 0, null);
                value = ReplaceBlankValue(value);
                atot.agpo(row, column + index, false).SetObjectValue(value);
            }
        }
    }

    /// <summary>
    /// Replaces a blank result by the configured substitute text.
    /// </summary>
    private object ReplaceBlankValue(object value)
    {
        // A null result is returned unchanged.
        if (value == null)
            return value;
        // Only a value equal to the empty string is replaced.
        if (!value.Equals((object)""))
            return value;
        // Substitution happens only when gby reports it is enabled.
        if (!atos.gby())
            return value;

        // An empty substitute gives the integer 0 rather than an empty string.
        if (atos.gbz().Equals(""))
            return 0;
        return atos.gbz();
    }

    /// <summary>
    /// Writes the values of one cell row for every column span.
    /// </summary>
    private void WriteCellLayout(int row, int column, CellInfo info, ArrayList values)
    {
        // atps is set before any early return; for example, row 12 with fyq 10 gives 2.
        atps = row - atos.fyq;
        BlockNode block = null;
        ArrayList matches = null;

        if (info != null)
        {
            if (info.jta == BorderSide.Hidden)
                return;

            // Without supplied values, they are taken from atow, but only for a non-jtg info whose
            // jte index lies inside the row block list and whose block reports qob.
            if (values == null)
            {
                if (info.jtg())
                    return;
                if (info.jte() >= atos.gbe().Count())
                    return;
                if (!atos.gbe().aqse(info.jte()).qob())
                    return;
                values = CollectMatches(atow, info, atoz == LayoutMode.Row, atos.gbe());
            }
        }

        if (colSpans == null || colSpans.Count == 0)
        {
            // A null block means nothing is written for this row.
            block = atqk(info, (CellInfo)null);
            if (block == null)
                return;

            object total = ReadObjectValue(null, null, values, true, block, 0, null);
            total = ReplaceBlankValue(total);
            atot.agpo(row, column, false).SetObjectValue(total);
            return;
        }

        for (int index = 0; index < colSpans.Count; index++)
        {
            CellInfo span = (CellInfo)colSpans[index];
            // A span with no block is skipped and its cell is left untouched.
            block = atqk(info, span);
            if (block == null)
                continue;

            if (values != null)
                matches = CollectMatchesFiltered(values, span, atoz == LayoutMode.Column, atos.gbd(), true);
            else
                matches = CollectMatchesFiltered(atow, span, atoz == LayoutMode.Column, atos.gbd(), true);

            // Unlike WriteLayout, this passes the span index and the span to ReadObjectValue.
            object value = ReadObjectValue(null, null, matches, true, block, index, span);
            value = ReplaceBlankValue(value);
            atot.agpo(row, column + index, false).SetObjectValue(value);
        }
    }

    /// <summary>
    /// Appends one entry to each of the three working lists. The label list gets a clone of
    /// positions, so later changes to the caller's array do not reach that entry. The entryList
    /// item is built with the list itself.
    /// </summary>
    private void AddEntry(int[] positions)
    {
        labelList.Add(positions.Clone());
        exitList.Add(new CellInfo(positions));
        entryList.Add(new CellInfo(positions, entryList));
    }

    /// <summary>
    /// Same as the other overload, except the exitList item is built from the records with the flag
    /// true.
    /// </summary>
    private void AddEntry(int[] positions, ArrayList records)
    {
        labelList.Add(positions.Clone());
        exitList.Add(new CellInfo(positions, records, true));
        entryList.Add(new CellInfo(positions, entryList));
    }

    /// <summary>
    /// Creates the row and column buffers and fills their record ranges.
    /// </summary>
    private void InitializeBuffers()
    {
        // hasSubtotals is not reset between the two passes, so a row block reporting qmt also
        // marks the column pass.
        bool hasSubtotals = false;

        if (atos.gbe().Count() > 0)
        {
            // The header has four leading slots, then one slot per block set to 32767. For
            // example, three row blocks give length 7, with slots 4 to 6 set to 32767.
            int[] rowHeader = new int[4 + atos.gbe().Count()];
            for (int index = 0; index < atos.gbe().Count(); index++)
            {
                BlockNode node = atos.gbe().aqse(index);
                if (node.qmt())
                    hasSubtotals = true;
                rowHeader[4 + index] = 32767;
            }

            // Bit 4096 in slot 3 is set only for the dimension that matches atoz.
            if (atoz == LayoutMode.Row)
                rowHeader[3] |= 4096;

            // The working lists are replaced before each FillRecordRange call, so row entries and
            // column entries land in separate lists.
            labelList = new ArrayList();
            atos.fyj = labelList;
            exitList = new ArrayList();
            columnRecords = exitList;
            entryList = new ArrayList();
            cellRecords = entryList;
            FillRecordRange(atou, atos.gbe(), rowHeader, 0, hasSubtotals);
        }
        else
        {
            // Without row blocks, columnRecords is not assigned and cellRecords is an empty list.
            labelList = new ArrayList();
            atos.fyj = labelList;
            cellRecords = new ArrayList();
        }

        if (atos.gbd().Count() > 0)
        {
            int[] columnHeader = new int[4 + atos.gbd().Count()];
            for (int index = 0; index < atos.gbd().Count(); index++)
            {
                BlockNode node = atos.gbd().aqse(index);
                if (node.qmt())
                    hasSubtotals = true;
                columnHeader[4 + index] = 32767;
            }

            if (atoz == LayoutMode.Column)
                columnHeader[3] |= 4096;

            labelList = new ArrayList();
            atos.fyk = labelList;
            exitList = new ArrayList();
            colSpans = exitList;
            entryList = new ArrayList();
            hiddenRecords = entryList;
            FillRecordRange(atov, atos.gbd(), columnHeader, 0, hasSubtotals);
        }
        else
        {
            // Without column blocks, colSpans is not assigned here; the writers check it for null
            // or empty before use.
            labelList = new ArrayList();
            atos.fyk = labelList;
            hiddenRecords = new ArrayList();
        }
    }

    /// <summary>
    /// Returns 0 when gcc, as an int, lies in 2 to 11 inclusive, and 1 otherwise; for example, 5
    /// gives 0 and 12 gives 1.
    /// </summary>
    private int GetFormatFlag()
    {
        int kind = (int)atos.gcc();
        if (kind >= 2 && kind <= 11)
            return 0;
        return 1;
    }
}
