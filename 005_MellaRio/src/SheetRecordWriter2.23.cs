/*
 * Writes per-cell flag codes into an int[] entry, lays out a two-column label and value table on a
 * worksheet, and builds the sheet index that filters dependent rows. WriteSpanFlags wraps either
 * WriteCellFlags or a list-based variant of it, and marks entry[3] with bit 512 while the codes
 * are written. BuildRecordTable and ScanRowRanges apply the same in-range test to the nodes of
 * atos.gbf(): the first writes cells and the second only counts. BuildSheetIndex resets atow,
 * gathers excluded keys per slot from several node collections, then keeps the dependent argument
 * rows that pass the atox filter and hit no excluded key.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Position k in this array becomes code k + 2 in entry[1], so Numeric gives 2 and Hyperlink
    /// gives 12. Codes 0 and 1 already mean reset and the formula case, so reordering or inserting
    /// here changes every later code.
    /// </summary>
    private static readonly CellOption[] flagOptions = new CellOption[]
    {
        CellOption.Numeric, CellOption.Blank, CellOption.Text, CellOption.Boolean,
        CellOption.Error, CellOption.Comment, CellOption.Date, CellOption.Array,
        CellOption.Shared, CellOption.Merged, CellOption.Hyperlink
    };

    /// <summary>
    /// When the node reports CellOption.None, it returns before entry[1] is touched. Otherwise it
    /// writes a single value with code 1 when formulas are active or node.qmi() holds. Failing
    /// that, it writes one value per matching flag option, so a node with both Text and Date writes
    /// twice, with codes 4 and 6.
    /// </summary>
    private void WriteCellFlags(int[] entry, int index, RecordList2 records, BlockNode node)
    {
        if (node.qme(CellOption.None))
            return;

        if (hasFormulas || node.qmi())
        {
            entry[1] = 1;
            WriteIndexedValue(entry, index);
        }
        else
        {
            for (int k = 0; k < flagOptions.Length; k++)
            {
                if (!node.qme(flagOptions[k]))
                    continue;
                entry[1] = k + 2;
                WriteIndexedValue(entry, index);
            }
        }
        // entry[1] is reused by every caller, so it is cleared here to keep a later write from
        // inheriting the last flag code.
        entry[1] = 0;
    }

    /// <summary>
    /// entry[2] is set to index + 1 and is not reset afterwards. Bit 512 of entry[3] marks the span
    /// only while the codes are written.
    /// </summary>
    private void WriteSpanFlags(int[] entry, int index, RecordList2 records, BlockNode node, ArrayList values)
    {
        entry[2] = index + 1;
        entry[3] |= 512;

        // In state atoz with an index below atpa, it delegates to WriteCellFlags, which writes a
        // single indexed value. In every other case it repeats the same code selection but writes
        // the whole values list through WriteIndexedList.
        if (records.State() == atoz && index < atpa)
        {
            WriteCellFlags(entry, index, records, node);
        }
        else if (!node.qme(CellOption.None))
        {
            if (hasFormulas || node.qmi())
            {
                entry[1] = 1;
                WriteIndexedList(entry, values);
            }
            else
            {
                for (int k = 0; k < flagOptions.Length; k++)
                {
                    if (!node.qme(flagOptions[k]))
                        continue;
                    entry[1] = k + 2;
                    WriteIndexedList(entry, values);
                }
            }
        }

        // 65023 is 65535 minus 512, so this clears the span bit set above and also clears any bits
        // of entry[3] above the low 16.
        entry[3] &= 65023;
        entry[1] = 0;
    }

    private int[][] BuildRecordTable()
    {
        int column = atos.fyn;
        Worksheet2 sheet = atos.fyc.tjp.lmx();
        Cell5 cell = null;
        CellStyle4 style = null;
        // The table ends just before row atos.fyl: with fyl = 10 and three nodes, the rows are 7,
        // 8 and 9.
        int firstRow = atos.fyl - atos.gbf().Count();
        int written = 0;
        int labelSlot = -1;
        int valueSlot = -1;

        for (int n = 0; n < atos.gbf().Count(); n++)
        {
            BlockNode node = atos.gbf().aqse(n);
            cell = sheet.agpo(firstRow + n, column, false);
            cell.SetStringValue(node.qna());

            // The style is built only once, from the first label cell. Resolving it before and
            // after the second apaw call yields two slots, which every later row reuses without
            // building a new style.
            if (labelSlot == -1)
            {
                style = cell.__nc75cb66ae28d8ebc6eded002();
                style.apaw(true);
                style.apba().aayy(PropertyKind3.Left).bbas(BorderKind2.Thin);
                style.apba().aayy(PropertyKind3.Top).bbas(BorderKind2.Thin);
                style.apba().aayy(PropertyKind3.Right).bbas(BorderKind2.Thin);
                style.apba().aayy(PropertyKind3.Top).bbas(BorderKind2.Thin);
                cell.Resolve(style);
                valueSlot = cell.Slot();
                style.apaw(true);
                cell.Resolve(style);
                labelSlot = cell.Slot();
            }

            // Each row uses two cells: the label at the node's column and the value at column + 1,
            // which takes the value slot.
            cell.SetSlot(labelSlot);
            cell = sheet.agpo(firstRow + n, column + 1, false);
            cell.SetSlot(valueSlot);

            // A node is written only when qnz() lies between 0 and qle() inclusive. Nodes outside
            // that range get the placeholder string from RecordTableEnumerator.b and are not
            // counted.
            if (node.qnz() >= 0 && node.qnz() <= node.qmc().qle())
            {
                object value = node.qmc().qlf((int)node.qnz()).oex();
                if (value == null)
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                cell.SetObjectValue(value);
                written++;
            }
            else
            {
                cell.SetStringValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
        }

        // When no node had an in-range index it returns null rather than an empty table, so
        // callers must check for null.
        if (written != 0)
            return BuildPositionPairs(written);
        return null;
    }

    /// <summary>
    /// Applies the same in-range test as BuildRecordTable and returns the same pair table or null,
    /// but without writing any cell.
    /// </summary>
    private int[][] ScanRowRanges()
    {
        int count = 0;
        for (int n = 0; n < atos.gbf().Count(); n++)
        {
            BlockNode node = atos.gbf().aqse(n);
            if (node.qnz() < 0 || node.qnz() > node.qmc().qle())
                continue;
            count++;
        }

        if (count != 0)
            return BuildPositionPairs(count);
        return null;
    }

    /// <summary>
    /// Only Left, Right, Top and Bottom set a RecordKind. Center, like any other kind, leaves the
    /// current setting in place, although the index and the apbj flag are still applied.
    /// </summary>
    private void ApplyCellFormat(CellStyle4 style, AttributeValue attribute, int index)
    {
        style.apbj(true);
        attribute.bban.gyx(DeviceMode.Indexed, index);
        PropertyKind3 kind = attribute.bbas();
        switch (kind)
        {
            case PropertyKind3.Left:
                style.apat(RecordKind.Left);
                break;
            case PropertyKind3.Right:
                style.apat(RecordKind.Right);
                break;
            case PropertyKind3.Center:
                break;
            case PropertyKind3.Top:
                style.apat(RecordKind.Top);
                break;
            case PropertyKind3.Bottom:
                style.apat(RecordKind.Bottom);
                break;
        }
    }

    /// <summary>
    /// The items array has one slot per entry of atoy, and a slot is chosen by qlq.qmj() of the
    /// node. progress counts the slots created, so a value of zero lets the final loop skip the key
    /// lookup entirely.
    /// </summary>
    internal void BuildSheetIndex()
    {
        atoy = atos.fyf.amcy.qoj;
        atow = new System.Collections.ArrayList();
        System.Collections.ArrayList dependents = atos.fyf.amcy.qoi;
        int progress = 0;
        System.Collections.Hashtable[] items = new System.Collections.Hashtable[atoy.Length];

        for (int m = 0; m < atos.gbe().Count(); m++)
        {
            BlockNode cell = atos.gbe().aqse(m);
            if (cell.qmt())
                continue;
            for (int columnIndex = 0; columnIndex < cell.qmc().qle(); columnIndex++)
            {
                CellKey2 cellItem = cell.qmc().qlf(columnIndex);
                if (!cellItem.oer())
                    continue;

                // Try put in the list of progressedCells
                System.Collections.Hashtable progressedCells = items[cell.qlq.qmj()];
                if (progressedCells == null)
                {
                    // Create a new list for this row
                    progressedCells = new Hashtable();
                    items[cell.qlq.qmj()] = progressedCells;
                    progress++;
                }
                // Hashtable.Add throws an ArgumentException on a duplicate key. The same key
                // reaching one slot twice, from this loop or any later one, therefore stops the
                // whole build.
                progressedCells.Add((object)cellItem.oeq(), (object)true);
            }
        }

        for (int rowIndex = 0; rowIndex < atos.gbd().Count(); rowIndex++)
        {
            BlockNode cell = atos.gbd().aqse(rowIndex);
            if (cell.qmt())
                continue;
            for (int columnIndex = 0; columnIndex < cell.qmc().qle(); columnIndex++)
            {
                CellKey2 cellItem = cell.qmc().qlf(columnIndex);
                if (!cellItem.oer())
                    continue;

                // Try put in the list of progressedCells
                System.Collections.Hashtable progressedCells = items[cell.qlq.qmj()];
                if (progressedCells == null)
                {
                    // Create a new list for this row
                    progressedCells = new Hashtable();
                    items[cell.qlq.qmj()] = progressedCells;
                    progress++;
                }
                progressedCells.Add((object)cellItem.oeq(), (object)true);
            }
        }

        // Unlike the two loops above, nodes from gbf() are not skipped when qmt() holds.
        for (int rowIndex = 0; rowIndex < atos.gbf().Count(); rowIndex++)
        {
            BlockNode item = atos.gbf().aqse(rowIndex);
            for (int columnIndex = 0; columnIndex < item.qmc().qle(); columnIndex++)
            {
                CellKey2 cellItem = item.qmc().qlf(columnIndex);
                if (!cellItem.oer())
                    continue;

                // Try put in the list of progressedCells
                System.Collections.Hashtable progressedCells = items[item.qlq.qmj()];
                if (progressedCells == null)
                {
                    // Create a new list for this row
                    progressedCells = new Hashtable();
                    items[item.qlq.qmj()] = progressedCells;
                    progress++;
                }
                progressedCells.Add((object)cellItem.oeq(), (object)true);
            }
        }

        // Ranges flagged by BorderStyleConverter.fxz are skipped. For the rest, the node at awyi
        // in gbi() contributes only the keys whose oex() value lies inside the range's rectangle.
        if (atos.gbj() != null && atos.gbj().Count > 0)
        {
            for (int rowIndex = 0; rowIndex < atos.gbj().Count; rowIndex++)
            {
                RowBlock optionalRange = atos.gbj().adkn(rowIndex);
                if (BorderStyleConverter.fxz(optionalRange.awyj))
                    continue;
                CellContext rect = optionalRange.awys();
                BlockNode item = atos.gbi().aqse(optionalRange.awyi);
                if (item.qmt())
                    continue;
                for (int columnIndex = 0; columnIndex < item.qmc().qle(); columnIndex++)
                {
                    CellKey2 cellItem = item.qmc().qlf(columnIndex);
                    if (!rect.agrh(cellItem.oex()))
                        continue;

                    // Try put in the list of progressedCells
                    System.Collections.Hashtable progressedCells = items[item.qlq.qmj()];
                    if (progressedCells == null)
                    {
                        // Create a new list for this row
                        progressedCells = new Hashtable();
                        items[item.qlq.qmj()] = progressedCells;
                        progress++;
                    }
                    progressedCells.Add((object)cellItem.oeq(), (object)true);
                }
            }
        }

        for (int rowIndex = 0; rowIndex < dependents.Count; rowIndex++)
        {
            object[] arguments = (object[])dependents[rowIndex];
            bool include = true;

            // Each atox pair is a column index and a required value. A null argument passes, but a
            // non-null argument that is not a boxed int throws an InvalidCastException on the
            // unboxing cast.
            if (atox != null)
            {
                for (int filterIndex = 0; filterIndex < atox.Length; filterIndex++)
                {
                    int column = atox[filterIndex][0];
                    int value = atox[filterIndex][1];
                    if (arguments[column] != null && (int)arguments[column] != value)
                    {
                        include = false;
                        break;
                    }
                }
                if (!include)
                    continue;
            }

            if (progress != 0)
            {
                // Each argument row is indexed up to items.Length, so it needs at least that many
                // elements. A row is dropped as soon as any int argument appears in the key table
                // of its matching slot.
                for (int argIndex = 0; argIndex < items.Length; argIndex++)
                {
                    System.Collections.Hashtable localRows = items[argIndex];
                    if (localRows == null || arguments[argIndex] == null || !(arguments[argIndex] is int))
                        continue;

                    if (localRows[(object)(int)arguments[argIndex]] != null)
                    {
                        include = false;
                        break;
                    }
                }
            }

            if (include)
                atow.Add((object)new DataRow(arguments));
        }
    }

    internal ArrayList CollectRecords(ArrayList records, CellInfo info, bool flag, RecordList2 list)
    {
        return null;
    }
}
