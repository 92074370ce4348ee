/*
 * Collects the CellFormat7 formats used across the worksheets of a RowCollection into a single
 * list with shared entries. RebuildLinks walks every worksheet record and, for each format
 * referenced by drawing-group cells, range cells and primary or secondary calculation nodes,
 * stores the position that IndexOfOrAdd returns for it. IndexOfOrAdd reuses an equal or equivalent
 * entry when the format belongs to the same rows, and otherwise appends a copy owned by them.
 * AddItem appends without any check, and the indexer reads an entry by position.
 */
using System;

internal class ChartCollection : System.Collections.CollectionBase
{
    /// <summary>
    /// Owner used to match formats; entries created by IndexOfOrAdd are built with it.
    /// </summary>
    RowCollection rows;
    internal ChartCollection(RowCollection rows)
    {
        this.rows = rows;
    }
    internal void RebuildLinks()
    {
        WorksheetRecord sheet;
        int stateIndex;
        CellState state;
        CellSorter group;
        int groupIndex;
        CellRun run;
        int cellIndex;
        Cell cell;
        CellFormat7 format;
        int rangeIndex;
        CellRun rangeRun;
        int rangeCellIndex;
        Cell rangeCell;
        CellFormat7 rangeFormat;
        ParseContext2 context;
        ValueNode2 node;
        System.Collections.IEnumerator enumerator;
        NodeKind2 kind;
        System.IDisposable disposable;
        // Each record feeds formats from up to three sources in turn: drawing groups, ranges, then
        // calculation nodes.
        for (int i = 0; i < this.rows.Count; i++)
        {
            sheet = this.rows.GetRecord(i);
            
            if (sheet.Drawings != null)
            {
                for (stateIndex = 0; stateIndex < sheet.Drawings.Count; stateIndex++)
                {
                    state = sheet.Drawings.GetState(stateIndex);
                    group = state.Group;
                    // Null or empty groups contribute nothing and are skipped.
                    if (group == null || group.Count <= 0)
                        continue;
                    for (groupIndex = 0; groupIndex < group.Count; groupIndex++)
                    {
                        run = group.GetContext(groupIndex).Run;
                        for (cellIndex = 0; cellIndex < run.GetCount(); cellIndex++)
                        {
                            cell = run.GetCell(cellIndex);
                            format = cell.Format;
                            if (format != null)
                            {
                                // The cell keeps a position into this list, so repeated equivalent
                                // formats end up sharing one index.
                                cell.SetFormatIndex(this.IndexOfOrAdd(format));
                            }
                        }
                    }
                }
            }
            
            if (sheet.Ranges != null)
            {
                for (rangeIndex = 0; rangeIndex < sheet.GetRanges().Count; rangeIndex++)
                {
                    rangeRun = sheet.GetRanges().GetRun(rangeIndex);
                    
                    for (rangeCellIndex = 0; rangeCellIndex < rangeRun.GetCount(); rangeCellIndex++)
                    {
                        rangeCell = rangeRun.GetCell(rangeCellIndex);
                        rangeFormat = rangeCell.Format;
                        if (rangeFormat != null)
                        {
                            rangeCell.SetFormatIndex(this.IndexOfOrAdd(rangeFormat));
                        }
                    }
                }
            }

            if (sheet.GetCalcCount() > 0)
            {
                context = sheet.GetCalcEngine().Context;
                if (context != null && context.GetNodes().Count > 0)
                {
                    enumerator = context.GetNodes().GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            node = (ValueNode2)enumerator.Current;
                            kind = node.GetKind();
                            // Primary nodes use GetFormat and Secondary nodes use GetAltFormat;
                            // nodes of any other kind keep their current index.
                            if (kind == NodeKind2.Primary)
                            {
                                if (node.GetFormat() != null)
                                {
                                    node.SetFormatIndex(this.IndexOfOrAdd(node.GetFormat()));
                                }
                            }
                            else if (kind == NodeKind2.Secondary)
                            {
                                if (node.GetAltFormat() != null)
                                {
                                    node.SetFormatIndex(this.IndexOfOrAdd(node.GetAltFormat()));
                                }
                            }
                        }

                    }
                    finally
                    {
                        // Disposes the enumerator when it supports it, as a foreach loop would.
                        disposable = enumerator as System.IDisposable;
                        if (disposable != null) disposable.Dispose();
                    }
                }
            }
        }
    }
    internal int IndexOfOrAdd(CellFormat7 format)
    {
        int i;
        CellFormat7 item;
        // Formats owned by a different collection are never searched for and always fall through
        // to a new copy.
        if (format.GetOwner() == this.rows)
        {
            for (i = 0; i < InnerList.Count; i++)
            {
                item = (CellFormat7)InnerList[i];
                // Same object is an immediate match, without comparing contents.
                if (format == item)
                {
                    return i;
                }
                // The key acts as a cheap filter, so IsEquivalent runs only on entries with an
                // equal key; with entries [A key 3, B key 5] and an input of key 5 equivalent to
                // B, A is skipped and 1 is returned.
                if (format.GetKey() != item.GetKey())
                {
                    continue;
                }
                if (format.IsEquivalent(item))
                {
                    return i;
                }
            }
        }

        // The new entry is built with rows as its owner and filled from the input, so its index is
        // the old count, for example 2 when two entries existed.
        CellFormat7 copy = new CellFormat7(this.rows);
        copy.CopyFrom(format);
        this.InnerList.Add(copy);
        return this.InnerList.Count - 1;
    }
    internal int AddItem(CellFormat7 format)
    {
        // Appends as given with no search, so duplicates or entries with another owner can enter
        // the list.
        this.InnerList.Add(format);        
        return this.Count - 1;
    }
    public CellFormat7 this[int index]
    {
        get
        {
            // An index outside 0 to Count-1 throws from the underlying ArrayList.
            return (CellFormat7)this.InnerList[index];
        }
    }
}
