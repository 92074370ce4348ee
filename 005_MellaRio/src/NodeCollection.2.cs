/*
 * Keeps an ordered list of ExtendedFormat2 nodes for one SheetModel, each node carrying a list of
 * Bounds2 ranges read through jyp(). New nodes are appended; RemoveCovered trims existing nodes by
 * a range and drops any that end up with no ranges. The Apply and Rebase methods copy each source
 * range into a shifted target range, either inside the same list or into new nodes. UpdateRange
 * splits each node's ranges around a changed area and passes both old and new bounds to
 * UpdateFormulas, which rewrites the node's byte arrays. pendingId is shared between CopyFrom,
 * HasSelection and LoadState, with -1 meaning no pending value.
 */
#region Imports

using System;
using System.Collections;

#endregion

internal partial class NodeCollection : CollectionBase
{
    #region Constructor

    internal NodeCollection(SheetModel owner)
    {
        this.owner = owner;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Sheet passed to every node built with jxz and read by UpdateRange, HasSelection and
    /// LoadState.
    /// </summary>
    private SheetModel owner;

    /// <summary>
    /// Holds -1 when nothing is pending; HasSelection returns true for any other value without
    /// looking at the nodes.
    /// </summary>
    private int pendingId = -1;

    #endregion

    #region Internal Properties

    internal SheetModel Owner()
    {
        return owner;
    }

    public ExtendedFormat2 this[int index]
    {
        get { return (ExtendedFormat2)InnerList[index]; }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Appends without any checks and returns the new node's index, which is Count - 1 right after
    /// the add.
    /// </summary>
    internal int AddNode(ExtendedFormat2 node)
    {
        InnerList.Add(node);
        return Count - 1;
    }

    /// <summary>
    /// Creates a new node.
    /// </summary>
    /// <returns>Index of the new node.</returns>
    public int AddNewNode()
    {
        ExtendedFormat2 result = new ExtendedFormat2(this);
        InnerList.Add(result);
        return Count - 1;
    }

    /// <summary>
    /// Adds the specified node to the collection.
    /// </summary>
    /// <param name="node">Node to add to the collection.</param>
    public int AddNodeTree(ExtendedFormat2 node)
    {
        // Each incoming range is cleared from the nodes already stored before the new node is
        // appended. The node is not yet in the list at this point, so RemoveCovered cannot remove
        // it.
        for (int i = 0; i < node.jyp().Count; i++)
        {
            Bounds2 range = (Bounds2)node.jyp()[i];
            RemoveCovered(range);
        }

        InnerList.Add(node);
        return Count - 1;
    }

    public void ApplyOffset(int start, int count)
    {
        foreach (ExtendedFormat2 i in this)
            i.jxz(start, count);
    }

    public void RemoveCovered(Bounds2 bounds)
    {
        int index = 0;
        // When a node is removed, index is decremented and then incremented, so it stays put and
        // the node that shifted into that slot is checked next. For example, removing the node at
        // 2 in a list of 5 makes the old node 3 the new node 2, and that node is visited next.
        while (index < Count)
        {
            ExtendedFormat2 list = this[index];
            list.jyk(bounds);
            if (list.jyp().Count <= 0)
            {
                RemoveAt(index--);
            }
            index++;
        }
    }

    internal void RemoveCoveredExcept(Bounds2 bounds, ExtendedFormat2 except)
    {
        int index = 0;
        while (index < Count)
        {
            ExtendedFormat2 list = this[index];
            // The excluded node still gets jyk(bounds) applied, but it is never removed, even if
            // it has no ranges left.
            list.jyk(bounds);
            if (list == except)
            {
                index++;
                continue;
            }

            if (list.jyp().Count <= 0)
            {
                RemoveAt(index--);
            }
            index++;
        }
    }

    public ExtendedFormat2 FindOrCreateNode(int left, int right)
    {
        // Builds a one-point bound in which adff and adfg both hold left, and adfh and adfi both
        // hold right.
        Bounds2 tempRange = new Bounds2();
        tempRange.adff = left;
        tempRange.adfg = left;
        tempRange.adfh = right;
        tempRange.adfi = right;

        for (int i = 0; i < Count; ++i)
        {
            ExtendedFormat2 column = this[i];
            for (int j = 0; j < column.jyp().Count; ++j)
            {
                Bounds2 range = (Bounds2)column.jyp()[j];

                // A range matches only if left lies within adff..adfg and right lies within
                // adfh..adfi.
                if (left < range.adff)
                    continue;

                if (left > range.adfg)
                    continue;

                if (right < range.adfh)
                    continue;

                if (right > range.adfi)
                    continue;

                // If the matching range is a single point, the existing node is returned.
                // Otherwise a new node is built from it for just this point. For example, left=3
                // and right=5 against a range of 1..4 by 5..5 matches, but that range is not a
                // single point, so a new node is returned.
                if ((range.adff == range.adfg) && (range.adfh == range.adfi))
                {
                    return column;
                }
                else
                {
                    ExtendedFormat2 newColumn = new ExtendedFormat2(this);
                    newColumn.jxz(column, tempRange, Owner(), null);
                    return newColumn;
                }
            }
        }

        // When nothing matches, a new node holding only the point is returned. Like the node built
        // above, it is not added to this collection.
        ExtendedFormat2 newList = new ExtendedFormat2(this);
        newList.jyp().Add(tempRange);
        return newList;
    }

    /// <summary>
    /// Appends copies of the source nodes after any nodes already present, then takes over the
    /// source's pendingId.
    /// </summary>
    internal void CopyFrom(NodeCollection source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            ExtendedFormat2 columnGroup1 = source[i];
            ExtendedFormat2 columnGroup2 = new ExtendedFormat2(this);
            columnGroup2.jxz(columnGroup1);
            this.AddNode(columnGroup2);
        }
        this.pendingId = source.pendingId;
    }

    private void RefreshBounds()
    {
        int leftColumn, rightColumn;
        // The out values are discarded; each Apply and Rebase method calls this on every node
        // before copying ranges.
        foreach (ExtendedFormat2 column in this)
            column.jxz(out leftColumn, out rightColumn);
    }

    internal void ApplyInsert(
        NodeCollection source, int left, int right, int offset, ChangeInfo change)
    {
        this.RefreshBounds();
        for (int i = 0; i < source.Count; i++)
        {
            ExtendedFormat2 src = source[i];
            // count is read once, so entries that get added to src's range list while the loop
            // runs are not visited.
            int count = src.jyp().Count;
            for (int j = 0; j < count; ++j)
            {
                Bounds2 range = (Bounds2)src.jyp()[j];
                object range2 = Geometry.rqj(range, left, offset);
                if (range2 == null)
                    continue;

                Bounds2 range3 = (Bounds2)range2;
                Bounds2 target = new Bounds2();
                target.adff = right;
                target.adfh = range3.adfh;
                // The target starts at right, keeps the source height on the adff..adfg axis and
                // keeps adfh..adfi unchanged. For example, a range of 2..4 with right=10 becomes
                // 10..12.
                target.adfg = range3.adfg - range3.adff + target.adff;
                target.adfi = range3.adfi;
                // When copying within the same collection, the target goes into the source node's
                // own range list. For another collection, a new node is built from src and
                // appended.
                if (this == source)
                {
                    Geometry.rqi(src.jyp(), target);
                }
                else
                {
                    ExtendedFormat2 node = new ExtendedFormat2(this);
                    node.jxz(src, target, owner, change);
                    InnerList.Add(node);
                }
            }
        }
    }

    internal void ApplyDelete(
        NodeCollection source, int left, int right, int offset, ChangeInfo change)
    {
        this.RefreshBounds();
        for (int i = 0; i < source.Count; i++)
        {
            ExtendedFormat2 src = source[i];
            int count = src.jyp().Count;
            for (int j = 0; j < count; ++j)
            {
                Bounds2 range = (Bounds2)src.jyp()[j];
                object range2 = Geometry.rqi(range, left, offset);
                if (range2 == null)
                    continue;

                Bounds2 range3 = (Bounds2)range2;
                Bounds2 target = new Bounds2();
                target.adff = range3.adff;
                target.adfg = range3.adfg;
                target.adfh = right;
                // Same scheme as ApplyInsert, but on the other axis: adfh moves to right and the
                // adfh..adfi width is kept.
                target.adfi = range3.adfi - range3.adfh + right;
                if (this == source)
                {
                    Geometry.rqi(src.jyp(), target);
                }
                else
                {
                    ExtendedFormat2 node = new ExtendedFormat2(this);
                    node.jxz(src, target, owner, change);
                    InnerList.Add(node);
                }
            }
        }
    }

    internal void Rebase(
        NodeCollection source, Bounds2 from, Bounds2 to, ChangeInfo change, bool skip)
    {
        // When skip is true, nothing runs, not even the bounds refresh.
        if (skip)
            return;

        this.RefreshBounds();
        for (int i = 0; i < source.Count; i++)
        {
            ExtendedFormat2 src = source[i];
            int count = src.jyp().Count;
            for (int j = 0; j < count; ++j)
            {
                Bounds2 range = (Bounds2)src.jyp()[j];
                object range2 = Geometry.rqi(range, from);
                if (range2 == null)
                    continue;

                Bounds2 range3 = (Bounds2)range2;
                Bounds2 target = new Bounds2();
                // Moves the range start by the distance from from to to on both axes and keeps its
                // size. For example, from.adff=1, to.adff=6 and a range of 3..5 give a target of
                // 8..10.
                target.adff = range3.adff - from.adff + to.adff;
                target.adfh = range3.adfh - from.adfh + to.adfh;
                target.adfg = range3.adfg - range3.adff + target.adff;
                target.adfi = range3.adfi - range3.adfh + target.adfh;
                if (this == source)
                {
                    Geometry.rqi(src.jyp(), target);
                }
                else
                {
                    ExtendedFormat2 node = new ExtendedFormat2(this);
                    node.jxz(src, target, owner, change);
                    InnerList.Add(node);
                }
            }
        }
    }

    internal void UpdateRange(Bounds2 range, int step,
        MergeMode offset, SheetModel sheet, bool bRow)
    {
        WorkbookContext2 context = owner.lho();
        int i = 0;
        while (i < Count)
        {
            ExtendedFormat2 column = this[i];

            // Nodes that have a null or empty range list are passed over and left unchanged.
            if (column.jyp() == null || column.jyp().Count == 0)
            {
                i++;
                continue;
            }

            int left_temp, right_temp;
            // Records the node's bounds before the split, so UpdateFormulas gets the pre-change
            // values.
            column.jxz(out left_temp, out right_temp);
            bool bCheckName = column.jyv();

            ArrayList top = new ArrayList();
            ArrayList bottom = new ArrayList();

            // The mode picks which Geometry routine sorts the node's ranges into the top and
            // bottom lists. For any mode not listed, both lists stay empty and the node loses all
            // its ranges.
            switch (offset)
            {
                case MergeMode.Left:
                    Geometry.rqk(column.jyp(), context.stw().aeqc(), range, step, top, bottom);
                    break;
                case MergeMode.Bottom:
                    Geometry.rqj(column.jyp(), context.stw().aeqc(), range, step, top, bottom);
                    break;
                case MergeMode.Top:
                    Geometry.rqi(column.jyp(), context.stw().aeqc(), range, step, top, bottom);
                    break;
                case MergeMode.Right:
                    Geometry.rql(column.jyp(), context.stw().aeqc(), range, step, top, bottom);
                    break;
            }

            // When jyv() is false, both parts go back into the same node and UpdateFormulas runs
            // once with top=false.
            if (!bCheckName)
            {
                column.jyp().Clear();
                column.jyp().AddRange(top);
                column.jyp().AddRange(bottom);
                this.UpdateFormulas(false, column, range, step, offset, sheet, bRow, left_temp, right_temp);
                i++;
                continue;
            }

            column.jyp().Clear();

            if (top.Count != 0)
            {
                column.jyp().AddRange(top);
                this.UpdateFormulas(false, column, range, step, offset, sheet, bRow, left_temp, right_temp);
            }

            // When both parts are non-empty, a new node is inserted at i, ahead of the original,
            // and given the bottom ranges. The extra i++ together with the one at the end of the
            // loop moves past both nodes.
            if (bottom.Count != 0)
            {
                if (top.Count != 0)
                {
                    ExtendedFormat2 last = new ExtendedFormat2(this);
                    last.jyk(column);
                    column = last;

                    InnerList.Insert(i, column);
                    i++;
                }

                column.jyp().AddRange(bottom);
                // The bottom node's bounds are read again from jyr(), index 0 and 1, before its
                // formulas are updated with top=true.
                int[] bounds = column.jyr();
                left_temp = bounds[0];
                right_temp = bounds[1];
                this.UpdateFormulas(true, column, range, step, offset, sheet, bRow, left_temp, right_temp);
            }

            i++;
        }
    }

    private void UpdateFormulas(
        bool top, ExtendedFormat2 column, Bounds2 range,
        int step, MergeMode offset, SheetModel sheet, bool bRow,
        int left, int right)
    {
        int temp_left = left;
        int temp_right = right;

        if (top)
        {
            // Only the top case moves one bound by step. For example, in Left mode with step=2 and
            // left=5, temp_left becomes 3, while left and right still go to Matcher.anup as the
            // original values.
            switch (offset)
            {
                case MergeMode.Left:
                    temp_left -= step;
                    break;
                case MergeMode.Bottom:
                    temp_right += step;
                    break;
                case MergeMode.Top:
                    temp_right -= step;
                    break;
                case MergeMode.Right:
                    temp_left += step;
                    break;
            }
        }

        if (column.jxx != null)
        {
            // The whole array, from index 0 to Length - 1, is processed, and the array is stored
            // back on the node afterwards.
            byte[] array = column.jxx;
            Matcher.anup(range, step, offset, sheet, bRow, array, 0,
                array.Length - 1, temp_left, temp_right, left, right);
            column.jxx = array;
        }

        // jxy is processed only when jya() is Any or Custom; for other values it is left
        // untouched.
        if (column.jya() == DataType2.Any || column.jya() == DataType2.Custom)
        {
            if (column.jxy != null)
            {
                byte[] array = column.jxy;
                Matcher.anup(range, step, offset, sheet, bRow, array, 0,
                    array.Length - 1, temp_left, temp_right, left, right);
                column.jxy = array;
            }
        }
    }

    internal void NotifyRange(int start, int count)
    {
        // A count of zero returns at once without calling anything on the nodes;
        // NotifyRangeRemoved below does the same.
        if (count == 0)
            return;

        foreach (ExtendedFormat2 item in this)
            item.jxz(start, count, owner);
    }

    internal void NotifyRangeRemoved(int start, int count)
    {
        if (count == 0)
            return;

        foreach (ExtendedFormat2 item in this)
            item.jyk(start, count, owner);
    }

    internal int PendingId()
    {
        return this.pendingId;
    }

    internal void PendingId(int value)
    {
        this.pendingId = value;
    }

    internal bool HasSelection()
    {
        if (this.pendingId != -1)
            return true;

        // With nothing pending and no nodes, there is nothing to test.
        if (Count == 0)
            return false;

        string cell = owner.lku();
        int row = 0;
        int col = 0;
        // Parses owner.lku() into the row and column that are checked against each range.
        DateConverter.auab(cell, out row, out col);
        foreach (ExtendedFormat2 column in this)
        {
            // Only nodes whose jyc() is List and whose jyk() returns true take part. A hit needs
            // row within adff..adfg and col within adfh..adfi.
            if (column.jyc() != NodeKind2.List)
                continue;

            if (!column.jyk())
                continue;

            ArrayList ranges = column.jyp();
            if (ranges == null || ranges.Count == 0)
                continue;

            foreach (Bounds2 range in ranges)
            {
                if (row < range.adff || row > range.adfg)
                    continue;

                if (col < range.adfh || col > range.adfi)
                    continue;

                return true;
            }
        }
        return false;
    }

    internal void LoadState(byte[] values)
    {
        // Reads a four-byte integer starting at byte offset 10, so values must hold at least 14
        // bytes or BitConverter throws. A value of -1 leaves both the owner and pendingId
        // unchanged.
        int index = BitConverter.ToInt32(values, 10);
        if (index == -1)
            return;

        owner.ljw().veu(index);
        this.pendingId = -1;
    }

    internal bool HasValidNode()
    {
        int count = this.Count;
        for (int i = 0; i < count; ++i)
        {
            ExtendedFormat2 columnGroup = this[i];

            int min, max;
            // jxz runs on each node up to and including the first one where jyg() is true. Nodes
            // after that one are not reached.
            columnGroup.jxz(out min, out max);

            if (columnGroup.jyg())
                return true;
        }

        return false;
    }

    #endregion
}
