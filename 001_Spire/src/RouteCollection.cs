/*
 * Holds the LabelStyle items of one PrintLayout and turns them into ordered output sequences. The
 * ordering methods split items into four groups, by anchor (Top or Bottom) and by whether the
 * item's series is merged. They then read the owner's page views and the row of the first top item
 * to decide whether to reverse the groups, and join the groups into one list. Append, Add and
 * Insert write to InnerList directly, so CollectionBase's On* hooks do not run for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class RouteCollection : CollectionBase, IItemList
{
    /// <summary>
    /// The owner supplies the context for new items and the page views that the ordering methods
    /// read.
    /// </summary>
    private PrintLayout layout;
    internal RouteCollection(PrintLayout owner)
    {
        layout = owner;
    }

    public LabelStyle this[int index]
    {
        get
        {
            return (LabelStyle)List[index];
        }
    }

    /// <summary>
    /// The new item is built from the owner's context and the given size, added at the end, and
    /// returned through its ISegmentInfo interface.
    /// </summary>
    public ISegmentInfo Append(int size)
    {
        LabelStyle item = new LabelStyle(layout.GetContext(), size);
        this.InnerList.Add(item);
        return item;
    }

    internal void Add(LabelStyle item)
    {
        this.InnerList.Add(item);
    }

    /// <summary>
    /// Each read scans every item, so the cost grows with the collection size.
    /// </summary>
    internal int ActiveCount
    {
        get {
            int a = 0;
            foreach (LabelStyle i in this.List)
                if (i.IsActive()) a++;
            return a;
        }
    }

    internal int InactiveCount
    {
        get {
            int a = 0;
            foreach (LabelStyle i in this.List)
                if (!i.IsActive()) a++;
            return a;
        }
    }

    /// <summary>
    /// A linear search that returns the first item whose FontSize equals size, or null if there is
    /// none. Later items with the same size are never returned.
    /// </summary>
    internal LabelStyle Find(int size)
    {
        foreach (LabelStyle i in this.InnerList)
        {
            if (i.FontSize == size)
            {
                return i;
            }
        }
        return null;
    }

    internal System.Collections.ArrayList BuildOrderedList(bool reverse, bool checkDirection)
    {
        System.Collections.ArrayList arrLine1 = GetItemsByAnchor(ColumnSpan.Top, false);
        ArrayList arrLine2 = GetItemsByAnchor(ColumnSpan.Top, true);
        ArrayList arrLine3 = GetItemsByAnchor(ColumnSpan.Bottom, false);
        ArrayList arrLine4 = GetItemsByAnchor(ColumnSpan.Bottom, true);
        // These view settings only matter when checkDirection is true.
        bool firstColumnLtr = layout.GetPageOneView().IsEnabled();
        bool lastColumnLtr = layout.GetPageThreeView().IsEnabled();
        bool directionHasSet = true;
        ArrayList rows = layout.GetPageList().GetItems();

        // When the first page row is merged, each anchor's merged group is placed before its
        // unmerged group.
        if (rows.Count > 0 && ((ChartSeries2)rows[0]).IsMerged())
        {
            directionHasSet = false;
        }

        // The row counts as an edge row if the first item of either top group lies on the first or
        // last row.
        bool isEdgeRow = false;
        if (arrLine1.Count > 0)
        {
            ChartSeries2 row = ((LabelStyle)arrLine1[0]).GetSeries();
            if (row.IsFirstRow() || row.IsLastRow())
                isEdgeRow = true;
        }
        if (arrLine2.Count > 0)
        {
            ChartSeries2 row = ((LabelStyle)arrLine2[0]).GetSeries();
            if (row.IsFirstRow() || row.IsLastRow())
                isEdgeRow = true;
        }

        // With checkDirection, edge rows follow the last column's setting and other rows use the
        // inverse of the first column's setting. Without it, only edge rows are reordered. For
        // example, checkDirection true, isEdgeRow false and firstColumnLtr true give reorder
        // false.
        bool reorder;
        if (checkDirection)
        {
            if (isEdgeRow)
                reorder = lastColumnLtr;
            else
                reorder = !firstColumnLtr;
        }
        else
        {
            reorder = isEdgeRow;
        }

        // Reversal needs both flags. Top groups are reversed within each row, while bottom groups
        // are reversed as a whole.
        if (reorder && reverse)
        {
            arrLine1 = ReOrderRows(arrLine1);
            arrLine2 = ReOrderRows(arrLine2);
            arrLine3.Reverse();
            arrLine4.Reverse();
        }

        ArrayList arrLine = new System.Collections.ArrayList();
        if (directionHasSet)
        {
            arrLine.AddRange(arrLine1);
            arrLine.AddRange(arrLine2);
            arrLine.AddRange(arrLine3);
            arrLine.AddRange(arrLine4);
        }
        else
        {
            arrLine.AddRange(arrLine2);
            arrLine.AddRange(arrLine1);
            arrLine.AddRange(arrLine4);
            arrLine.AddRange(arrLine3);
        }
        return arrLine;
    }

    /// <summary>
    /// Keeps collection order. An item is added only if its anchor matches and its series' merged
    /// state matches the flag.
    /// </summary>
    private ArrayList GetItemsByAnchor(ColumnSpan anchor, bool merged)
    {
        ArrayList row = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
            LabelStyle cell = this[i];
            if (cell.GetAnchor() != anchor)
                continue;
            if (cell.GetSeries().IsMerged() != merged)
                continue;
            row.Add(cell);
        }
        return row;
    }

    /// <summary>
    /// Unlike BuildOrderedList, series is the row tested for an edge when there is no unmerged top
    /// item, so it must be non-null in that case. The groups are always joined in the same order.
    /// </summary>
    internal System.Collections.ArrayList BuildSequence(bool reverse, bool checkDirection, ChartSeries2 series)
    {
        ArrayList arrLine1 = GetItemsByAnchor(ColumnSpan.Top, false);
        ArrayList arrLine2 = GetItemsByAnchor(ColumnSpan.Top, true);
        ArrayList arrLine3 = GetItemsByAnchor(ColumnSpan.Bottom, false);
        ArrayList arrLine4 = GetItemsByAnchor(ColumnSpan.Bottom, true);
        bool firstColumnLtr = layout.GetPageOneView().IsEnabled();
        bool lastColumnLtr = layout.GetPageThreeView().IsEnabled();

        if (arrLine1.Count > 0)
        {
            series = ((LabelStyle)arrLine1[0]).GetSeries();
        }

        bool isEdgeRow = series.IsFirstRow() || series.IsLastRow();

        bool reorder;
        if (checkDirection)
        {
            if (isEdgeRow)
                reorder = lastColumnLtr;
            else
                reorder = !firstColumnLtr;
        }
        else
        {
            reorder = isEdgeRow;
        }

        if (reorder && reverse)
        {
            arrLine1 = ReOrderRows(arrLine1);
            arrLine2 = ReOrderRows(arrLine2);
            arrLine3.Reverse();
            arrLine4.Reverse();
        }

        ArrayList result = new ArrayList();
        result.AddRange(arrLine1);
        result.AddRange(arrLine2);
        result.AddRange(arrLine3);
        result.AddRange(arrLine4);
        return result;
    }

    /// <summary>
    /// Splits the list into runs of consecutive items with the same row index, reverses each run
    /// and keeps the runs in order. For example, items a b c d e on rows 1 1 2 2 2 become b a e d
    /// c. A row index that reappears later starts a separate run.
    /// </summary>
    private ArrayList ReOrderRows(ArrayList arrLine)
    {
        int j;
        LabelStyle cell;
        ArrayList tempArray;
        if (arrLine.Count <= 0)
            return arrLine;
        ChartSeries2 oldRow = ((LabelStyle)arrLine[0]).GetSeries();
        ArrayList unOrder = new ArrayList();
        tempArray = new ArrayList();
        tempArray.Add(arrLine[0]);
        unOrder.Add(tempArray);
        for (int i = 1; i < arrLine.Count; i++)
        {
            cell = (LabelStyle)arrLine[i];
            if (cell.GetSeries().GetRowIndex() != oldRow.GetRowIndex())
            {
                oldRow = cell.GetSeries();
                tempArray = new ArrayList();
                tempArray.Add(arrLine[i]);
                unOrder.Add(tempArray);
            }
            else
            {
                tempArray = (ArrayList)unOrder[unOrder.Count - 1];
                tempArray.Add(arrLine[i]);
            }
        }
        ArrayList result = new ArrayList();
        for (j = 0; j < unOrder.Count; j++)
        {
            tempArray = (ArrayList)unOrder[j];
            tempArray.Reverse();
            result.AddRange(tempArray);
        }

        return result;
    }

    /// <summary>
    /// Returns true at the first bottom item, or at the first top item whose series is visible.
    /// </summary>
    internal bool HasItems
    {
        get
        {
            if (null == List)
                return false;

            foreach (LabelStyle tableCell in this.List)
            {
                if (tableCell.GetAnchor() == ColumnSpan.Bottom)
                {
                    return true;
                }
                if (tableCell.GetAnchor() == ColumnSpan.Top &&
                    tableCell.GetSeries().IsVisible())
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// An index outside 0..Count makes ArrayList.Insert throw ArgumentOutOfRangeException.
    /// </summary>
    public void Insert(int index, LabelStyle item)
    {
        this.InnerList.Insert(index, item);
    }

}
