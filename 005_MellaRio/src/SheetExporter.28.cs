/*
 * Builds and prunes grouped pivot items and computes summary values for them from the workbook's
 * records. EvaluateBinding works out each item's value. A field with a formula is parsed and
 * materialized through Deserialize while this exporter is the engine's resolver. Any other field
 * is reduced by CellTypeChecks.BuildColumnValues and StatisticsCalculator.ComputeStatistic.
 * PruneItems and FillGroup call it once per child group and then filter or reorder group.Items
 * from the results. BuildResult does the same reduction for one record block, taking its row and
 * column records from the rowRecords and columnRecords fields.
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;



internal partial class SheetExporter 
{
	/// <summary>
	/// Drops child groups whose evaluated value is null or already in editor, and marks every
	/// GroupItem under a dropped child as excluded; surviving children keep their order.
	/// </summary>
	private void PruneItems(PivotField2 cell, ElementGroup group, RangeEditor editor)
	{
        ElementGroup child;
        object value;
        int i;
        ElementGroup current;
        int k;
        Hashtable hashtable;
        GroupItem item;
        // Maps each surviving child's Key to its value; keys must be distinct because
        // Hashtable.Add throws on a repeated key.
        hashtable = new Hashtable();
        for (k = 0; k < group.Items.Count; k++)
        {
            child = (ElementGroup)(group.Items[k]);
            value = this.EvaluateBinding(child.Reference, null, child.Children, true, cell, k, null);
            value = this.NormalizeValue(value);
            if (value != null && !editor.ContainsValue(value))
            {
                hashtable.Add(child.Key, value);
            }
        }
        for (k = 0; k < group.Items.Count; k++)
        {
            current = (ElementGroup)(group.Items[k]);
            if (hashtable.ContainsKey(current.Key))
            {
                continue;
            }
            if (current.Children != null)
            {
                for (i = 0; i < current.Children.Count; i++)
                {
                    item = (GroupItem)(current.Children[i]);
                    item.IsExcluded = true;
                }
            }
            // Decrementing k makes the loop revisit the same index, which now holds the next item:
            // removing at 2 from five items sets k to 1, and the increment brings it back to 2.
            group.Items.RemoveAt(k--);
        }
    }

	/// <summary>
	/// Returns one [info index, entry position] pair per margin cell whose selected index lies in
	/// [0, Limit()), or null when none do. A negative count asks for the qualifying cells to be
	/// counted first; a non-negative count is used as the array length and must equal that number.
	/// </summary>
	private int[][] BuildIndexMap(int count)
	{
        PivotField2 cell;
        int[][] numArray;
        int k;
        CellRef cellRef;
        if (count < 0)
        {
            count = 0;
            for (k = 0; k < workbook.Margins().Count(); k++)
            {
                cell = workbook.Margins().ItemAt(k);
                // Both passes use a strict upper bound on Limit(), so the two loops agree on
                // which cells qualify.
                if (cell.SelectedIndex() >= 0 && cell.SelectedIndex() < cell.Entries().Limit())
                {
                    count++;
                }
            }
        }
        if (count == 0)
        {
            return null;
        }
        numArray = new int[count][];
        count = 0;
        // With two margins, one selecting 1 under a Limit() of 3 and one selecting -1, only the
        // first qualifies and the result has a single row.
        for (k = 0; k < workbook.Margins().Count(); k++)
        {
            cell = workbook.Margins().ItemAt(k);
            if (cell.SelectedIndex() >= 0 && cell.SelectedIndex() < cell.Entries().Limit())
            {
                cellRef = cell.Entries().EntryAt((int)(cell.SelectedIndex()));
                numArray[count] = new int[2];
                numArray[count][0] = cell.Info.Index();
                numArray[count][1] = cellRef.Position();
                count++;
            }
        }
        return numArray;
    }

	internal object ResolveValue(ArrayList values, bool flag, Record2 first, Record2 second)
	{
		return null;
	}

	/// <summary>
	/// A missing block list, an out-of-range index or cache index, or a null record list each yield
	/// null rather than an exception. The row record comes from CurrentIndex and the column record
	/// from the cache's RecordIndex.
	/// </summary>
	internal object BuildResult(int index)
	{
        RecordBlock block;
        PivotCache cache;
        Record2 rowRecord;
        Record2 columnRecord;
        ArrayList arrayList;
        int count;
        bool flag;
        PivotField2 cell;
        ArrayList values;
        if (workbook.Body.Blocks == null)
        {
            return (null);
        }
        if (index >= workbook.Body.Blocks.Records.Count)
        {
            return (null);
        }
        block = (RecordBlock)(workbook.Body.Blocks.Records[index]);
        if (block.CacheIndex >= workbook.Body.Caches.Count)
        {
            return (null);
        }
        cache = (PivotCache)(workbook.Body.Caches[(int)(block.CacheIndex)]);
        if (rowRecords == null || columnRecords == null)
        {
            return (null);
        }
        rowRecord = (Record2)(rowRecords[CurrentIndex]);
        columnRecord = (Record2)(columnRecords[cache.RecordIndex]);
        arrayList = new ArrayList();
        // Under XlColShift the row record serves both arguments and footers are used; otherwise
        // the column record and headers are used, and the flag compares the mode field with the
        // matching shift.
        if (workbook.PrimaryRecords().ItemAt((int)block.CacheIndex).Mode == LayoutMode.XlColShift)
        {
            arrayList = CollectMatches(rowRecord.Items, rowRecord, mode == LayoutMode.XlColShift, workbook.Footers());
        }
        else
        {
            arrayList = CollectMatches(rowRecord.Items, columnRecord, mode == LayoutMode.XlRowShift, workbook.Headers());
        }
        count = 0;
        flag = false;
        cell = workbook.PrimaryRecords().ItemAt(cache.FieldIndex());
        // count and flag come back as out values and go to ComputeStatistic along with the field's
        // aggregation.
        values = CellTypeChecks.BuildColumnValues(arrayList, false, cell, columnFlags, cell.Aggregation(), workbook.Body, 0, null, out count, out flag);
        return StatisticsCalculator.ComputeStatistic(cell.Aggregation(), count, values, flag);
	}

	/// <summary>
	/// Parses data from offset 0 with the grid engine's parser and materializes the tree in a new
	/// CalcEngine2 built on the engine context; null data or a null parse result gives null.
	/// </summary>
	internal object Deserialize(byte[] data)
	{
        FormulaNode node;
        CalcEngine2 context;
        if (data == null)
        {
            return null;
        }
        node = grid.Engine().Parser().Parse(null, data, 0);
        if (node == null)
        {
            return null;
        }
        context = new CalcEngine2(grid.Engine().Context());
        return context.Materialize(node, null);
    }

	internal object EvaluateBinding(CellRef reference, CellRef target, ArrayList items, bool includeAll, PivotField2 cell, int position, Record2 record)
	{
		object result;
		int count;
        bool flag;
        ArrayList values;
		// The formula path is taken only when there are items; an empty list falls through to
		// plain aggregation.
		if (cell.HasFormula() && items.Count != 0)
		{
			this.IsResolving = true;
            // This exporter is the engine's resolver only while Deserialize runs and is cleared
            // right after it.
            this.grid.Engine().SetResolver(this);
			result = this.Deserialize(cell.Info.Source.Bytes);
            this.grid.Engine().SetResolver(null);
            return (result);
        }
        count = 0;
        flag = false;
        values = CellTypeChecks.BuildColumnValues(items, includeAll, cell, columnFlags, cell.Aggregation(), workbook.Body, position, record, out count, out flag);
        return StatisticsCalculator.ComputeStatistic(cell.Aggregation(), count, values, flag);
	}

	internal object GetPlaceholder(int index)
	{
		return null;
	}

	/// <summary>
	/// Reorders group.Items by the values of the data field that the part at index names through
	/// SourceIndex(); an out-of-range source index leaves the group unchanged.
	/// </summary>
	private void FillGroup(ElementGroup group, ArrayPartList parts, int index)
	{
        PivotField2 cell;
        int sourceIndex;
        IndexMap indexMap;
        int k;
        PivotField2 sourceCell;
        int[] order;
        ArrayList arrayList;
        int l;
        ElementGroup child;
        object value;
        cell = parts.ItemAt(index);
        sourceIndex = cell.SourceIndex();
        if (sourceIndex >= workbook.DataRecords().Count() || sourceIndex < 0)
        {
            return;
        }
        sourceCell = workbook.DataRecords().ItemAt(sourceIndex);
        indexMap = new IndexMap(true, cell.ItemCount());
        for (k = 0; k < group.Items.Count; k++)
        {
            child = (ElementGroup)(group.Items[k]);
            value = this.EvaluateBinding(child.Reference, null, child.Children, true, sourceCell, k, null);
            value = this.NormalizeValue(value);
            // Each normalized value is recorded with its original position k, and ToIndices then
            // supplies the positions in their new order, from which a fresh list replaces
            // group.Items.
            indexMap.Add(value, k);
        }
        order = indexMap.ToIndices();
        arrayList = new ArrayList();
        for (l = 0; l < order.Length; l++)
        {
            arrayList.Add(group.Items[order[l]]);
        }
        group.Items = arrayList;
    }

	/// <summary>
	/// Returns false for zero or one part, for a last part equal to the current cell when there are
	/// several data records, and for a hidden or collapsed last part; otherwise true.
	/// </summary>
	private bool NeedsSplit(ArrayPartList parts)
	{
        PivotField2 cell;
        if (parts.Count() <= 1)
        {
            return (false);
        }
        cell = parts.ItemAt(parts.Count() - 1);
        if (workbook.DataRecords().Count() > 1 && cell == workbook.CurrentCellAddress())
        {
            return (false);
        }
        if (cell.HasFlag(CellFlags3.Hidden) || cell.HasFlag(CellFlags3.Collapsed))
        {
            return (false);
        }
        return (true);
    }

	/// <summary>
	/// ChunkSize is set to 50 once, before the type is first used.
	/// </summary>
	static SheetExporter()
	{
        ChunkSize = 50;
    }

}
