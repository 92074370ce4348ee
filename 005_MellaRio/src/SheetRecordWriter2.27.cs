/*
 * Builds the row and column trees of FormulaNode objects, each level splitting its parent's
 * DataRow list by the keys of one BlockNode range, then trimming children with top-count and
 * mapped filters; it also writes and clears cells in the sheet area. BuildTrees starts both trees
 * from the full row list atow, and BuildTree recurses level by level. For sorted levels, BuildTree
 * uses an order from BuildIndexes and BuildOrder. FilterTopEntries removes children outside a top
 * count and flags their rows. The shared fields loopRanges and columnIndexes hold those orders,
 * indexed by the same level as the record lists.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Adds one child to parent for each key at this level that keeps rows, then recurses into each
    /// child. releaseRows, when set, drops the parent's row list after its children are handled.
    /// </summary>
    private void BuildTree(FormulaNode parent, RecordList2 records, int level, bool releaseRows)
    {
        BlockNode record = records.aqse(level);
        RecordRange range = record.qmc();
        bool showAll = record.qmt();
        // Stays null for unsorted levels, so keys are visited in range order.
        int[] order = null;

        if (record.qnp())
        {
            // Rebuilds both order arrays each time a sorted level is reached.
            BuildIndexes();

            if (record.qns() == -1)
            {
                // Column layouts read columnIndexes and all others loopRanges; both are indexed by
                // the same level used for records.
                if (records.State() == LayoutMode.Columns)
                {
                    if (columnIndexes != null)
                        order = columnIndexes[level];
                }
                else if (loopRanges != null)
                {
                    order = loopRanges[level];
                }
            }
        }

        for (int index = 0; index < range.qle(); index++)
        {
            CellKey2 key;

            if (order == null)
                key = range.qlf(index);
            else
                key = range.qlf(order[index]);

            // position keeps the key's index in the range rather than its visiting step, so
            // children can later be matched by it; with order [2, 0, 1], step 0 gives position 2.
            int position = order == null ? index : order[index];

            // Children made here share the parent's whole row list instead of a filtered one.
            if (showAll || key.oeu())
            {
                FormulaNode child = new FormulaNode();
                parent.qkx.Add(child);
                child.qku = key;
                child.qkv = position;
                child.qkw = parent.qkw;
            }
            else if (key.oeu())
            {
                FormulaNode child = new FormulaNode();
                parent.qkx.Add(child);
                child.qku = key;
                child.qkv = position;
                child.qkw = atow;
            }
            else if (record.qln != null && record.qln.aqna != null)
            {
                // offset is the row column compared against each matched value; a negative offset
                // skips every match, so no child is made.
                int offset = record.qln.aqna.dsh;
                ArrayList matches;

                // When date entries exist, matches come from MatchDates; otherwise from
                // BuildMatchIndexes.
                if (record.qln.aqmt != null && record.qln.aqmt.Count != 0)
                    matches = MatchDates(index, record, key);
                else
                    matches = BuildMatchIndexes(index, record, key, offset);

                ArrayList rows = new ArrayList();

                for (int match = 0; match < matches.Count; match++)
                {
                    int value = (int)matches[match];

                    if (offset < 0)
                        continue;

                    ArrayList found = CollectByKeyValue(parent.qkw, offset, value);

                    if (found != null && found.Count != 0)
                        rows.AddRange(found);
                }

                // A key whose matches select no rows gets no child.
                if (rows.Count != 0)
                {
                    FormulaNode child = new FormulaNode();
                    parent.qkx.Add(child);
                    child.qku = key;
                    child.qkv = position;
                    child.qkw = rows;
                }
            }
            else
            {
                int keyValue = key.oeq();
                int column = record.qlq.qmj();

                // A negative field column gives nothing to compare rows against, so the key is
                // skipped.
                if (column < 0)
                    continue;

                ArrayList found = CollectByKeyValue(parent.qkw, column, keyValue);

                if (found != null && found.Count != 0)
                {
                    FormulaNode child = new FormulaNode();
                    parent.qkx.Add(child);
                    child.qku = key;
                    child.qkv = position;
                    child.qkw = found;
                }
            }
        }

        // Applies a top filter configured on the record itself, ranked against the linked block
        // from the gbg list.
        if (record.qng())
        {
            int linkedIndex = record.qmw();
            BlockNode linked = atos.gbg().aqse(linkedIndex);
            FilterTopEntries(linked, parent, record.qnt(), record.qnu());
        }

        if (atos.gbj() != null && atos.gbj().Count > 0)
        {
            for (int blockIndex = 0; blockIndex < atos.gbj().Count; blockIndex++)
            {
                RowBlock block = atos.gbj().adkn(blockIndex);
                int blockField = block.awyi;
                int targetIndex = block.awyy();

                if (atos.gbg().Count() == 0)
                    continue;

                BlockNode target = atos.gbg().aqse(targetIndex);
                CellContext context = block.awys();

                // Only blocks whose field equals this level's field apply here.
                if (blockField != record.qmj())
                    continue;

                if (block.awyj == RecordKind2.Top10 || block.awyj == RecordKind2.Top10Filter)
                {
                    TableIndex formats = context.agrl();

                    for (int formatIndex = 0; formatIndex < formats.Count; formatIndex++)
                    {
                        CellFormat13 format = formats.arhn(formatIndex);

                        if (format.arib() != AlignmentKind3.Top10)
                            continue;

                        ErrorCell criteria = (ErrorCell)format.aria();
                        bool top = criteria.hdf();
                        bool percent = criteria.hdh();
                        int count = criteria.hde();

                        // A percent count is taken of the full row list atow with integer division
                        // and raised to at least 1: 10 percent of 25 rows gives 250 / 100 = 2, and
                        // 5 percent of 10 rows gives 0, raised to 1.
                        if (percent)
                        {
                            count = count * atow.Count / 100;

                            if (count == 0)
                                count = 1;
                        }

                        FilterTopEntries(target, parent, top, count);
                        // Only the first Top10 format of a context is applied.
                        break;
                    }
                }
                else if (BorderStyleConverter.fxz(block.awyj))
                {
                    FilterAndMapEntries(target, parent, context);
                }
            }
        }

        for (int childIndex = 0; childIndex < parent.qkx.Count; childIndex++)
        {
            FormulaNode child = (FormulaNode)parent.qkx[childIndex];

            // Recursion stops at the last level, for keys whose oet() holds, and for children
            // without a row list.
            if (child.qku.oet() || child.qkw == null || level + 1 == records.Count())
                continue;

            BuildTree(child, records, level + 1, releaseRows);
        }

        if (!releaseRows)
            return;

        // With releaseRows set and at least one child, this sets the parent's row list to null
        // after its subtree is built.
        for (int childIndex = 0; childIndex < parent.qkx.Count; childIndex++)
        {
            FormulaNode released = parent;
            released.qkw = null;
        }
    }

    /// <summary>
    /// Writes one value per gbf record into column fyn + 1 on rows above the area, then clears
    /// every cell in the rectangle fyl..fym by fyn..fyo.
    /// </summary>
    private void FillHeaderCells()
    {
        Cell5 cell = null;
        atos.gal = atos.gbf().Count();

        if (atos.gal > 0)
        {
            // The written rows end two rows above fyl: with fyl 10 and two records, firstRow is 7
            // and rows 7 and 8 are written, so the clearing loop below never touches them.
            int firstRow = atos.fyl - atos.gal - 1;

            for (int index = 0; index < atos.gal; index++)
            {
                BlockNode record = atos.gbf().aqse(index);

                if (record.qnz() == 32765)
                    continue;

                // A record without qnj(), or whose range has a qle() - qlf() difference of 1,
                // shows the item chosen by qnz(); others show a fixed string.
                if (!record.qnj() || record.qmc().qle() - record.qmc().qlf() == 1)
                {
                    cell = atot.agpi(firstRow + index, atos.fyn + 1);
                    cell.SetObjectValue(record.qmc().qlf(record.qnz()).oex());
                }
                else
                {
                    cell = atot.agpi(firstRow + index, atos.fyn + 1);
                    cell.SetStringValue(RecordTableEnumerator.b("", 11));
                }
            }
        }

        for (int row = atos.fyl; row <= atos.fym; row++)
        {
            for (int column = atos.fyn; column <= atos.fyo; column++)
            {
                cell = atot.agpi(row, column);

                if (cell != null)
                {
                    // Each cell in the area gets slot -1 and is emptied.
                    cell.SetSlot(-1);
                    cell.ClearAll();
                }
            }
        }
    }

    /// <summary>
    /// Stores one order per sorted record (qnp() with qns() of -1) at that record's index. Row
    /// records go to loopRanges and column records to columnIndexes, each sized by atoy.Length and
    /// allocated only on first need. Slots of unsorted records keep their earlier contents.
    /// </summary>
    private void BuildIndexes()
    {
        for (int row = 0; row < atos.gbd().Count(); row++)
        {
            BlockNode record = atos.gbd().aqse(row);

            if (record.qnp() && record.qns() == -1)
            {
                if (loopRanges == null)
                    loopRanges = new int[atoy.Length][];

                loopRanges[row] = BuildOrder(record);
            }
        }

        for (int column = 0; column < atos.gbe().Count(); column++)
        {
            BlockNode record = atos.gbe().aqse(column);

            if (record.qnp() && record.qns() == -1)
            {
                if (columnIndexes == null)
                    columnIndexes = new int[atoy.Length][];

                columnIndexes[column] = BuildOrder(record);
            }
        }
    }

    /// <summary>
    /// Row leaves release their row lists only when column records exist; each root's list is
    /// cleared once its tree is built.
    /// </summary>
    private void BuildTrees()
    {
        if (atos.gbd().Count() != 0)
        {
            atov = new FormulaNode();
            atov.qkw = atow;
            BuildTree(atov, atos.gbd(), 0, atos.gbe().Count() != 0);
            atov.qkw = null;
        }

        if (atos.gbe().Count() == 0)
            return;

        atou = new FormulaNode();
        atou.qkw = atow;
        BuildTree(atou, atos.gbe(), 0, false);
        atou.qkw = null;
    }

    /// <summary>
    /// Returns the visiting order of the record's range: items with a value in comparer order, plus
    /// the empty item first when not reversed or last when reversed.
    /// </summary>
    private int[] BuildOrder(BlockNode record)
    {
        // These two field values yield no order, so BuildTree visits in range order.
        if (record.qmj() == -2 || record.qmj() == 65534)
            return null;

        bool reverse = record.qnr();
        int[] order = new int[record.qmc().qle()];
        SortedList sorted = new SortedList(new KeyComparer(reverse));
        int emptyIndex = -1;
        RecordRange range = record.qmc();

        for (int index = 0; index < range.qle(); index++)
        {
            // SortedList.Add throws if the comparer finds an equal value already present. Items
            // with no value but a non-null oek are left out, so trailing slots of the array stay
            // 0.
            if (range.qlf(index).oex() != null)
                sorted.Add(range.qlf(index).oex(), index);
            else if (range.qlf(index).oek == null)
                emptyIndex = index;
        }

        int position = 0;

        // With values C, empty, A at indexes 0, 1, 2, not reversed and a comparer placing A before
        // C, the result is [1, 2, 0].
        if (!reverse && emptyIndex >= 0)
            order[position++] = emptyIndex;

        foreach (int index in sorted.Values)
            order[position++] = index;

        if (reverse && emptyIndex >= 0)
            order[position++] = emptyIndex;

        return order;
    }

    /// <summary>
    /// Keeps only the children whose values BoundedStore retains for top and count, keyed by each
    /// child's position qkv; removed children have every row flagged with qkt = true.
    /// </summary>
    private void FilterTopEntries(BlockNode record, FormulaNode parent, bool top, int count)
    {
        BoundedStore store = new BoundedStore(top, count);

        for (int index = 0; index < parent.qkx.Count; index++)
        {
            FormulaNode child = (FormulaNode)parent.qkx[index];
            // Each child's value is read over its own row list for the given record and passed
            // through atqk before ranking.
            object value = ReadObjectValue(child.qku, null, child.qkw, true, record, index, null);
            value = atqk(value);
            store.Add(value, child.qkv);
        }

        Hashtable kept = store.ToHashtable();

        for (int index = 0; index < parent.qkx.Count; index++)
        {
            FormulaNode child = (FormulaNode)parent.qkx[index];

            if (kept[child.qkv] != null)
                continue;

            if (child.qkw != null)
            {
                for (int rowIndex = 0; rowIndex < child.qkw.Count; rowIndex++)
                {
                    DataRow row = (DataRow)child.qkw[rowIndex];
                    row.qkt = true;
                }
            }

            // Stepping index back after RemoveAt keeps the next child from being skipped.
            parent.qkx.RemoveAt(index--);
        }
    }
}
