/*
 * Builds the label and row records for one layout axis from a tree of ElementGroup nodes.
 * BuildRecords walks the tree depth first. It stores each child's qlk in record[4 + level], emits
 * rows through AddRowWithCells, and calls WriteRecords when a level's cell asks for it.
 * WriteRecords walks the same tree to fill columnLabels at the shared keyIndex cursor, which only
 * moves forward. The record array is one buffer reused across every recursion level; at level 0,
 * BuildRecords may also add split rows through InitRecord and a closing row or per-data-record
 * rows through SetColumnFlags.
 */
using System;

internal partial class SheetExporter
{
    /// <summary>
    /// Fills columnLabels from keyIndex for each child of group, suffixing the prefix string from
    /// RecordTableEnumerator.b with the depth level + 1, then adds trailing labels whose count
    /// depends on mode and atpr. A null group or one with no children writes nothing.
    /// </summary>
    private void WriteRecords(ElementGroup group, ArrayPartList parts, int level)
    {
        // Key passed to every RecordTableEnumerator.b call here, so all labels share one prefix
        // string.
        int stringKey = 15;
        if (group == null || group.qlm == null || group.qlm.Count == 0)
        {
            return;
        }

        // A child on the last part level or flagged by qlj.ofi() gets its own slot; any other
        // child is labelled and recursed into without advancing keyIndex, so its descendants write
        // into the same slot.
        for (int index = 0; index < group.qlm.Count; index++)
        {
            ElementGroup child = (ElementGroup)group.qlm[index];
            if (level + 1 == parts.aqsv())
            {
                // A slot that already starts with the prefix gets the new suffix appended;
                // otherwise it is replaced. For example, at level 1 a slot holding prefix + "1"
                // becomes prefix + "1" + prefix + "2", while a null slot becomes prefix + "2".
                string label = (string)columnLabels[keyIndex];
                if (label != null && label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                {
                    columnLabels[keyIndex] = label + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                else
                {
                    columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                keyIndex++;
            }
            else if (child.qlj.ofi())
            {
                string label = (string)columnLabels[keyIndex];
                if (label != null && label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                {
                    columnLabels[keyIndex] = label + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                else
                {
                    columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                keyIndex++;
            }
            else
            {
                string label = (string)columnLabels[keyIndex];
                if (label != null && label.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                {
                    columnLabels[keyIndex] = label + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                else
                {
                    columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (level + 1);
                }
                // The recursive call starts at the same keyIndex, so the first descendant's label
                // is appended to the one just written.
                WriteRecords(child, parts, level + 1);
            }
        }

        // Level 0 adds trailing labels only when workbook.gcj() is true: one outside column mode,
        // or one per data record in column mode when there is more than one header.
        if (level == 0)
        {
            if (!workbook.gcj())
            {
                return;
            }
            if (mode != LayoutMode.Column)
            {
                columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                keyIndex++;
                return;
            }
            if (workbook.Headers().aqsv() <= 1)
            {
                return;
            }
            int dataCount = workbook.DataRecords().aqsv();
            for (int i = 0; i < dataCount; i++)
            {
                columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                keyIndex++;
            }
            return;
        }

        // Below the top level, a trailing label needs this level within the part count and a
        // parent part whose qnq() is false.
        if (level + 1 > parts.aqsv())
        {
            return;
        }
        PivotField2 parent = parts.aqsu(level - 1);
        if (parent.qnq())
        {
            return;
        }
        if (mode != LayoutMode.Column)
        {
            columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + level;
            keyIndex++;
            return;
        }
        // In column mode the count follows parent.qnm() against atpr: atpr - 1 or atpr writes
        // nothing, above atpr writes one label, below atpr - 1 writes one per data record. With
        // atpr 3, qnm 5 gives one label and qnm 1 gives dataCount labels.
        if (parent.qnm() - atpr == -1)
        {
            return;
        }
        if (parent.qnm() == atpr)
        {
            return;
        }
        if (parent.qnm() >= atpr)
        {
            columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + level;
            keyIndex++;
            return;
        }
        int recordCount = workbook.DataRecords().aqsv();
        for (int i = 0; i < recordCount; i++)
        {
            columnLabels[keyIndex] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + level;
            keyIndex++;
        }
    }

    /// <summary>
    /// Emits rows for the children of group at the given depth. record[4 + level] holds the current
    /// child's qlk, record[0] and record[2] carry depth values, and record[3] collects bit flags.
    /// record[0] is restored to its entry value before returning, and flag reaches every recursive
    /// call unchanged.
    /// </summary>
    private void BuildRecords(ElementGroup group, ArrayPartList parts, int[] record, int level, bool flag)
    {
        PivotField2 cell = parts.aqsu(level);
        int firstValue = record[0];
        bool grouped = cell.qni();
        // When the cell is not grouped and qoh() lies strictly between 0 and the data record
        // count, labels for this subtree are written before any rows.
        if (!grouped && cell.qoe() && cell.qoh() > 0 && cell.qoh() < workbook.DataRecords().aqsv())
        {
            WriteRecords(group, parts, level);
        }

        for (int index = 0; index < group.qlm.Count; index++)
        {
            ElementGroup child = (ElementGroup)group.qlm[index];
            record[4 + level] = child.qlk;
            if (grouped)
            {
                // For grouped cells the child's qlj.off() value, shifted left by one, is ORed into
                // record[3] and masked off with 65025 after the child is handled.
                record[3] |= child.qlj.off() << 1;
            }

            if (level + 1 == parts.aqsv())
            {
                record[2] = level + 1;
                AddRowWithCells(record, child.qll);
                record[0] = level;
            }
            else if (child.qlj.ofi())
            {
                record[2] = level + 1;
                // Deeper level slots are set to 32767, overwriting keys left there by earlier
                // siblings.
                for (int next = level + 1; next < parts.aqsv(); next++)
                {
                    record[4 + next] = 32767;
                }
                // When mode matches the part list's mode and this level is above atpr, the row is
                // repeated per data record at depth atpr with the index in record[4 + atpr]. With
                // qnk() an extra row comes first and the loop covers every index; otherwise index
                // 0 goes in the first row and the loop starts at 1. With 3 data records that gives
                // 4 rows or 3.
                if (mode == parts.aqsu() && level < atpr)
                {
                    if (cell.qnk())
                    {
                        AddRowWithCells(record, child.qll);
                        record[2] = atpr + 1;
                        record[0] = atpr;
                        for (int i = 0; i < workbook.DataRecords().aqsv(); i++)
                        {
                            record[3] |= i << 1;
                            record[4 + atpr] = i;
                            AddRowWithCells(record, child.qll);
                            // Masking with 65025 clears the bits that index << 1 sets for indices
                            // below 256 before the next pass.
                            record[3] &= 65025;
                        }
                    }
                    else
                    {
                        record[4 + atpr] = 0;
                        AddRowWithCells(record, child.qll);
                        record[2] = atpr + 1;
                        record[0] = atpr;
                        for (int i = 1; i < workbook.DataRecords().aqsv(); i++)
                        {
                            record[3] |= i << 1;
                            record[4 + atpr] = i;
                            AddRowWithCells(record, child.qll);
                            record[3] &= 65025;
                        }
                    }
                    record[0] = level;
                }
                else
                {
                    AddRowWithCells(record, child.qll);
                }
                record[2] = level + 1;
            }
            else if (grouped)
            {
                BuildRecords(child, parts, record, level + 1, flag);
            }
            else
            {
                // In row layout a branch may emit its own row before its children; when qnk()
                // causes that row, record[0] is incremented and advanced stops the later
                // increment.
                bool advanced = false;
                if (parts.aqsu() == LayoutMode.Row)
                {
                    if (level > 0 && !parts.aqsu(level - 1).qnk() && parts.aqsu(level).qnk())
                    {
                        record[0] = level;
                        record[2] = level;
                        AddRowWithCells(record, child.qll);
                    }
                    else if (cell.qnk())
                    {
                        record[0] = level;
                        record[2] = level + 1;
                        for (int next = level + 1; next < parts.aqsv(); next++)
                        {
                            record[4 + next] = 32767;
                        }
                        if (cell.qoq())
                        {
                            AddRowWithCells(record, child.qll);
                        }
                        else
                        {
                            // Without qoq() the row is written with null instead of the child's
                            // qll.
                            AddRowWithCells(record, null);
                        }
                        record[0]++;
                        advanced = true;
                    }
                    else if (child.qlm.Count > 0 && index > 0)
                    {
                        record[0] = level;
                    }
                }

                BuildRecords(child, parts, record, level + 1, flag);

                if (index == 0 && !advanced && cell.qnk())
                {
                    record[0]++;
                }

                if (child.qlm.Count > 0)
                {
                    // After a child with children returns, column layout writes cell flags with
                    // record reset to firstValue, 1, 1 and the child index, unless flag is set and
                    // the part-count and qnq() test fails. Row layout writes them when the cell is
                    // neither qnk nor qnq, or is qnk without qoq.
                    if (parts.aqsu() == LayoutMode.Column)
                    {
                        if (!flag || (parts.aqsv() > 2 && !parts.aqsu(0).qnq()))
                        {
                            record[0] = firstValue;
                            record[1] = 1;
                            record[2] = 1;
                            record[4] = index;
                            WriteCellFlagsWithList(record, level, parts, cell, child.qll);
                        }
                        if (flag)
                        {
                            record[0] = firstValue;
                        }
                    }
                    else if ((!cell.qnk() && !cell.qnq()) || (cell.qnk() && !cell.qoq()))
                    {
                        record[0] = level;
                        WriteCellFlagsWithList(record, level, parts, cell, child.qll);
                    }
                }
            }

            if (grouped)
            {
                record[3] &= 65025;
            }
        }

        // Only the top level continues past this point.
        record[0] = firstValue;
        if (level != 0)
        {
            return;
        }

        if (NeedsSplit(parts))
        {
            InitRecord(record, parts);
        }

        // No closing row when the single header (column layout) or single footer (row layout) has
        // qmo equal to -2 or 65534, or when gcj() or gch() for this layout is false.
        if (workbook.Headers().aqsv() == 1
            && (workbook.Headers().aqsu(0).qmo == -2 || workbook.Headers().aqsu(0).qmo == 65534)
            && parts.aqsu() == LayoutMode.Column)
        {
            return;
        }

        if (workbook.Footers().aqsv() == 1
            && (workbook.Footers().aqsu(0).qmo == -2 || workbook.Footers().aqsu(0).qmo == 65534)
            && parts.aqsu() == LayoutMode.Row)
        {
            return;
        }

        if (!((workbook.gcj() && parts.aqsu() == LayoutMode.Column) || (workbook.gch() && parts.aqsu() == LayoutMode.Row)))
        {
            return;
        }

        // The low bit of record[3] is set when the current cell address lies on this part list's
        // axis.
        if (workbook.CurrentCellAddress() != null
            && ((workbook.CurrentCellAddress().qmh == LayoutMode.Row && parts.aqsr == LayoutMode.Row)
                || (workbook.CurrentCellAddress().qmh == LayoutMode.Column && parts.aqsr == LayoutMode.Column)))
        {
            record[3] |= 1;
        }

        // The closing row sits at level 0 with record[1] = 13, 2560 ORed into record[3], and every
        // deeper slot set to 32767.
        record[0] = 0;
        record[1] = 13;
        record[2] = 1;
        record[3] |= 2560;
        record[4] = 0;
        for (int next = 1; next < parts.aqsv(); next++)
        {
            record[4 + next] = 32767;
        }

        // level is 0 here, so with matching modes and a positive atpr, SetColumnFlags writes one
        // row per data record instead of one row with atpn.
        if (mode == parts.aqsu() && level < atpr)
        {
            SetColumnFlags(record, level);
            return;
        }
        AddRowWithCells(record, atpn);
    }

    /// <summary>
    /// Prepares record for the last part: record[0] becomes the part count, record[2] the last
    /// index, earlier slots 32767. Cell flags are written for each item of lastCell.qmr() whose
    /// ofg() is false, with 1024 ORed into record[3] during the loop and removed by the 64511 mask
    /// afterwards; record[1] ends at 0.
    /// </summary>
    private void InitRecord(int[] record, ArrayPartList parts)
    {
        int lastIndex = parts.aqsv() - 1;
        PivotField2 lastCell = parts.aqsu(lastIndex);
        record[0] = lastIndex + 1;
        record[2] = lastIndex;
        record[3] |= 1024;
        for (int index = 0; index < parts.aqsv() - 1; index++)
        {
            record[4 + index] = 32767;
        }
        for (int item = 0; item < lastCell.qmr().qlt(); item++)
        {
            CellRef cellRef = lastCell.qmr().qlu(item);
            if (!cellRef.ofg())
            {
                record[lastIndex] = item;
                WriteCellFlags(record, lastIndex, parts, lastCell);
            }
        }
        record[3] &= 64511;
        record[1] = 0;
    }

    /// <summary>
    /// Adds one row per data record, ORing index &lt;&lt; 1 into record[3] for that row and masking
    /// with 65025 afterwards.
    /// </summary>
    private void SetColumnFlags(int[] record, int level)
    {
        for (int index = 0; index < workbook.DataRecords().aqsv(); index++)
        {
            workbook.DataRecords().aqsu(index);
            record[3] |= index << 1;
            AddRow(record);
            record[3] &= 65025;
        }
    }
}
