/*
 * Builds a tree of axis items and flattens it into a list of int arrays, one for each item line,
 * subtotal, blank line or grand total. Each row has four header slots followed by one slot per
 * axis field holding that field's item level. Slot 1 is a row-type code, and slot 3 holds flag
 * bits; EncodeTree also ORs a data-field index, shifted left by one, into slot 3. EncodeTree and
 * EncodeTreeLevels are called on the root: they pass each top-level child to the recursive
 * WriteNodeRows or WriteRows, then append end subtotals and grand totals. The recursion shares one
 * current array that remembers the previous line, so a new line only rewrites the slots from the
 * depth where it differs.
 */
using System;
using System.Collections;

/// <summary>
/// A node in the tree of field items laid out on one axis.
/// </summary>
internal class ItemTreeNode
{
    /// <summary>
    /// Set only by InsertChild, so null marks a root; the row writers walk this link upward to fill
    /// the slots of ancestor fields.
    /// </summary>
    ItemTreeNode parent;

    /// <summary>
    /// Item level written into this node's field slot; in the nodes made by ResizeLevels it is the
    /// data-field index, from 0 to count-1.
    /// </summary>
    int level;

    /// <summary>
    /// Set by ResizeLevels on data-field copies; WriteNodeRows ORs a marked node's level, shifted
    /// left by one, into slot 3 of its rows.
    /// </summary>
    bool marked;

    // The child nodes of this node
    internal ArrayList childList;

    internal int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    internal bool Marked
    {
        get
        {
            return marked;
        }
        set
        {
            marked = value;
        }
    }

    internal ArrayList Children
    {
        get
        {
            return childList;
        }
        set
        {
            childList = value;
        }
    }

    internal bool IsRoot
    {
        get
        {
            return parent == null;
        }
    }

    // Insert a child node at the given position.
    internal void InsertChild(int index, ItemTreeNode child)
    {
        // The list is created on the first insert, so a leaf keeps a null childList; HasChildren
        // treats null and empty alike.
        if (childList == null)
        {
            childList = new ArrayList();
        }

        // The parent is set before the insert so the row writers can later walk up from this
        // child.
        child.parent = this;
        childList.Insert(index, child);
    }

    // construct object from another
    internal void CopyFrom(ItemTreeNode node)
    {
        // Deep copy: CloneChildren calls back into CopyFrom for each child, so the whole subtree
        // is duplicated; the copy's parent is set only when someone inserts it.
        level = node.level;
        marked = node.marked;
        CloneChildren(node);
    }

    // copy the children of another node
    internal void CloneChildren(ItemTreeNode node)
    {
        // When the source has no children, this node's own childList is left as it is; otherwise
        // it is replaced, not appended to.
        if (node.childList == null || node.childList.Count == 0)
            return;

        childList = new ArrayList();
        int index = 0;
        foreach (ItemTreeNode child in node.childList)
        {
            ItemTreeNode copy = new ItemTreeNode();
            copy.CopyFrom(child);
            InsertChild(index++, copy);
        }
    }

    internal bool HasChildren()
    {
        if (childList != null)
        {
            return childList.Count != 0;
        }
        return false;
    }

    // Repeat every child once per level, each copy holding its own level.
    internal void ResizeLevels(int count)
    {
        // Steps by count to skip the copies just inserted, and needs childList to exist. Example:
        // children [A, B] with count 3 become [A(0), A1(1), A2(2), B(0), B1(1), B2(2)]; all six
        // are marked, and each copy gets a clone of its original's subtree.
        for (int i = 0; i < childList.Count; i += count)
        {
            ItemTreeNode first = (ItemTreeNode)childList[i];
            // The original child's item level is overwritten with data index 0.
            first.level = 0;
            first.marked = true;

            for (int j = 1; j < count; j++)
            {
                ItemTreeNode node = new ItemTreeNode();
                node.level = j;
                node.marked = true;
                InsertChild(i + j, node);
                node.CloneChildren(first);
            }
        }
    }

    internal ArrayList EncodeTree(AxisLayout layout, bool columns, int dataPosition)
    {
        // Returns null for a root that has no children.
        if (!HasChildren())
            return null;

        CollectionSet fields = columns ? layout.GetColumnFields() : layout.GetRowFields();
        // The shared row array is passed down as current and is reused for every top-level child.
        int[] row = new int[4 + fields.Count()];
        ArrayList rows = new ArrayList();
        int dataCount = layout.GetDataFields().Count();
        PictureFormat format = layout.GetFormat();
        ArrayList subtotalNodes = null;
        CellRecord11 lastField = fields.GetField(fields.Count() - 1);
        int fieldCount = fields.Count();

        // Blank lines are written only on the column axis, and only when it has more than one
        // field.
        bool blankLines = columns && fieldCount > 1 && layout.InsertBlankLines();
        int[] blankRow = null;
        if (blankLines)
        {
            blankRow = new int[row.Length];
            blankRow[1] = 14;
            blankRow[2] = 1;
            blankRow[3] = 8192;
        }

        // End subtotals are collected only when the last field has explicit subtotal functions
        // shown below its items. The walk then gathers leaf nodes into subtotalNodes.
        if (fieldCount > 1 && !lastField.SubtotalsOnTop() && !lastField.HasNoSubtotals() && !lastField.HasDefaultSubtotal())
        {
            subtotalNodes = new ArrayList();
        }

        // With a single field the tree is not walked. One row is written per data field, with the
        // index stored in slot 4 and ORed into slot 3; for data 2 that is 4096 | 2 << 1 = 4100,
        // because the shift binds tighter than the OR.
        if (fieldCount == 1)
        {
            for (int data = 0; data < dataCount; data++)
            {
                int[] dataRow = new int[row.Length];
                dataRow[0] = 0;
                dataRow[1] = 0;
                dataRow[2] = 1;
                dataRow[3] = 4096 | data << 1;
                dataRow[4] = data;
                rows.Add(dataRow);
            }
            return rows;
        }

        // With dataPosition 0, the root's own children are repeated once per data field here. For
        // deeper positions, WriteNodeRows does the repeating.
        if (dataPosition == 0)
        {
            ResizeLevels(dataCount);
        }

        foreach (ItemTreeNode child in childList)
        {
            // A -1 in slot 0 tells WriteNodeRows that this child has no line yet, so its first
            // line fills every ancestor slot.
            row[0] = -1;
            child.WriteNodeRows(rows, fields, 0, dataCount, format, row, 0, dataPosition, subtotalNodes);

            if (blankLines)
            {
                int[] line = new int[row.Length];
                Array.Copy(blankRow, 0, line, 0, line.Length);
                // The blank line names the top-level child's level in the first field slot.
                line[4] = child.level;
                rows.Add(line);
            }
        }

        if (subtotalNodes != null)
        {
            bool first = true;
            foreach (ItemTreeNode node in subtotalNodes)
            {
                // Bits 1 to 11 are tested, and the function code written is bit + 1; each function
                // adds one row per data field.
                for (int function = 1; function < 12; function++)
                {
                    if (!lastField.HasSubtotal(1 << function))
                        continue;

                    for (int data = 0; data < dataCount; data++)
                    {
                        int[] subtotal = new int[row.Length];
                        // The first end-subtotal row gets 0 in slot 0, and every later one gets
                        // fieldCount - 1.
                        subtotal[0] = first ? 0 : fieldCount - 1;
                        first = false;
                        subtotal[1] = function + 1;
                        subtotal[2] = fieldCount;
                        subtotal[3] = 5121 | data << 1;
                        // The row is added before its item slots are filled. The list holds the
                        // array reference, so the writes below still land in the stored row.
                        rows.Add(subtotal);

                        for (int i = 0; i < fields.Count() - 1; i++)
                            subtotal[4 + i] = 32767;
                        // Only the last field's slot names the leaf level; every earlier field
                        // slot gets 32767.
                        subtotal[4 + fields.Count() - 1] = node.level;
                    }
                }
            }
        }

        // Writes one grand-total row of type 13 per data field, only when the layout shows grand
        // totals for this axis.
        if ((layout.ShowColumnGrandTotals() && columns) || (layout.ShowRowGrandTotals() && !columns))
        {
            for (int data = 0; data < dataCount; data++)
            {
                int[] total = new int[row.Length];
                total[0] = 0;
                total[1] = 13;
                total[2] = 1;
                total[3] = 6657 | data << 1;
                rows.Add(total);
            }
        }

        return rows;
    }

    private void WriteNodeRows(ArrayList rows, CollectionSet fields, int depth, int dataCount, PictureFormat format, int[] current, int reserved, int dataPosition, ArrayList leaves)
    {
        // One level above dataPosition, this node's children are repeated per data field, which
        // puts the copies at depth dataPosition.
        if (depth == dataPosition - 1)
        {
            ResizeLevels(dataCount);
        }

        if (HasChildren())
        {
            // Children are written first, so a node's subtotal rows follow its item rows.
            foreach (ItemTreeNode child in childList)
                child.WriteNodeRows(rows, fields, depth + 1, dataCount, format, current, reserved, dataPosition, leaves);

            // Setting slot 0 to this depth makes the next line refresh the slots from this depth
            // down.
            current[0] = depth;
            // The data-field copies get no subtotals. Neither does their parent when the copies
            // sit at the last field index.
            if (depth == dataPosition)
                return;
            if (depth == dataPosition - 1 && dataPosition == fields.Count() - 1)
                return;

            CellRecord11 field = fields.GetField(depth);
            if (field.HasNoSubtotals())
                return;

            if (field.HasDefaultSubtotal())
            {
                // A default subtotal adds one type-1 row per data field. It takes its item slots
                // from current, and slot 2 gets depth + 1.
                for (int data = 0; data < dataCount; data++)
                {
                    int[] subtotal = new int[current.Length];
                    Array.Copy(current, 4, subtotal, 4, subtotal.Length - 4);
                    subtotal[0] = depth;
                    subtotal[1] = 1;
                    subtotal[2] = depth + 1;
                    subtotal[3] = 4609 | data << 1;
                    rows.Add(subtotal);
                }
                return;
            }

            for (int function = 1; function < 12; function++)
            {
                if (!field.HasSubtotal(1 << function))
                    continue;

                for (int data = 0; data < dataCount; data++)
                {
                    int[] subtotal = new int[current.Length];
                    Array.Copy(current, 4, subtotal, 4, subtotal.Length - 4);
                    subtotal[0] = depth;
                    subtotal[1] = function + 1;
                    subtotal[2] = depth + 1;
                    subtotal[3] = 4609 | data << 1;
                    rows.Add(subtotal);
                }
            }
            return;
        }

        // Leaves are recorded once per distinct level, so EncodeTree writes end subtotals per
        // level, not per node.
        if (leaves != null)
        {
            bool found = false;
            foreach (ItemTreeNode leaf in leaves)
            {
                if (leaf.level == level)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                leaves.Add(this);
        }

        int[] line = new int[current.Length];
        if (current[0] == -1)
        {
            line[0] = 0;
            line[1] = 0;
            line[2] = fields.Count();
            line[3] = 4096;

            ItemTreeNode node = this;
            // Walks from this node up to its top-level ancestor; at depth 2 it fills slots 6, 5
            // and 4. Each marked node ORs its level, shifted by one, into slot 3.
            for (int i = depth; i >= 0; i--)
            {
                line[4 + i] = node.level;
                if (node.marked)
                    line[3] |= node.level << 1;
                node = node.parent;
            }

            // The line becomes current, so later lines under this top-level child can copy it.
            Array.Copy(line, 0, current, 0, line.Length);
        }
        else
        {
            Array.Copy(current, 0, line, 0, line.Length);

            // For a first child, the ancestors between depth current[0] and here may differ from
            // the previous line, so their slots are refreshed from the parent chain.
            if (parent.childList[0] == this)
            {
                ItemTreeNode node = this;
                for (int i = depth; i >= current[0]; i--)
                {
                    line[4 + i] = current[4 + i] = node.level;
                    if (node.marked)
                    {
                        // The mask 65025 keeps bit 0 and bits 9 to 15. It clears bits 1 to 8,
                        // where an earlier shifted level was ORed in, before the new level goes
                        // in.
                        line[3] &= 65025;
                        line[3] |= node.level << 1;
                        current[3] = line[3];
                    }
                    node = node.parent;
                }
            }
            else
            {
                // A later sibling differs from the previous line only at its own depth.
                line[0] = current[0] = depth;
                line[4 + depth] = current[4 + depth] = level;

                // At the data-field depth the level is a data index, so it also replaces the
                // shifted index in slot 3.
                if (depth == dataPosition)
                {
                    line[3] &= 65025;
                    line[3] |= level << 1;
                    current[3] = line[3];
                }
            }
        }

        rows.Add(line);
    }

    internal ArrayList EncodeTreeLevels(AxisLayout layout, bool columns)
    {
        if (!HasChildren())
            return null;

        CollectionSet fields = columns ? layout.GetColumnFields() : layout.GetRowFields();
        int[] row = new int[4 + fields.Count()];
        ArrayList rows = new ArrayList();
        layout.GetFormat();
        ArrayList subtotalNodes = null;
        int fieldCount = fields.Count();
        CellRecord11 lastField = fields.GetField(fieldCount - 1);
        bool[] blankLines = new bool[fields.Count()];

        // Blank-line flags are read from each field only on an outline axis with several fields;
        // the last field's flag always stays false.
        if (fields.GetKind() == ScaleKind.Outline && fields.Count() > 1)
        {
            for (int i = 0; i < blankLines.Length - 1; i++)
                blankLines[i] = fields.GetField(i).InsertBlankLine();
        }

        if (fieldCount > 1 && !lastField.SubtotalsOnTop() && !lastField.HasNoSubtotals() && !lastField.HasDefaultSubtotal())
        {
            subtotalNodes = new ArrayList();
        }

        foreach (ItemTreeNode child in childList)
        {
            row[0] = -1;
            child.WriteRows(rows, fields, 0, blankLines, row, subtotalNodes);
        }

        CellRecord11 firstField = fields.GetField(0);
        // After the walk, each first-field item without data gets its own row. The row copies item
        // slots from row, and slot 4 gets the item index.
        if (firstField.ShowAllItems())
        {
            for (int r = 0; r < firstField.Items.Count(); r++)
            {
                CellRecord9 item = firstField.Items.GetItem(r);
                if (!item.HasNoData())
                    continue;

                int[] itemRow = new int[row.Length];
                Array.Copy(row, 4, itemRow, 4, itemRow.Length - 4);
                itemRow[0] = 0;
                itemRow[1] = 0;
                itemRow[2] = 1;
                itemRow[4] = r;
                rows.Add(itemRow);
            }
        }

        if (subtotalNodes != null)
        {
            bool first = true;
            foreach (ItemTreeNode node in subtotalNodes)
            {
                for (int function = 1; function < 12; function++)
                {
                    if (!lastField.HasSubtotal(1 << function))
                        continue;

                    // Unlike EncodeTree, this writes one row per function, not one per data field,
                    // and slot 3 always gets 1024.
                    int[] subtotal = new int[row.Length];
                    subtotal[0] = first ? 0 : fieldCount - 1;
                    first = false;
                    subtotal[1] = function + 1;
                    subtotal[2] = fieldCount;
                    subtotal[3] = 1024;
                    rows.Add(subtotal);

                    for (int i = 0; i < fields.Count() - 1; i++)
                        subtotal[4 + i] = 32767;
                    subtotal[4 + fields.Count() - 1] = node.level;
                }
            }
        }

        if ((layout.ShowColumnGrandTotals() && columns) || (layout.ShowRowGrandTotals() && !columns))
        {
            // rows[0] exists because every leaf writes a line; the grand-total row copies its item
            // slots from that first row.
            int[] firstRow = (int[])rows[0];
            int[] total = new int[firstRow.Length];
            Array.Copy(firstRow, 4, total, 4, total.Length - 4);
            total[1] = 13;
            total[2] = 1;
            total[3] = 2560;
            rows.Add(total);
        }

        return rows;
    }

    internal void WriteRows(ArrayList rows, CollectionSet fields, int depth, bool[] blankLines, int[] current, ArrayList leaves)
    {
        if (HasChildren())
        {
            foreach (ItemTreeNode child in childList)
                child.WriteRows(rows, fields, depth + 1, blankLines, current, leaves);

            // Unlike WriteNodeRows, this reads the field at depth + 1, which is the children's
            // field.
            CellRecord11 field = fields.GetField(depth + 1);
            int[] lastItem = null;

            if (field.ShowAllItems())
            {
                for (int i = 0; i < field.Items.Count(); i++)
                {
                    CellRecord9 item = field.Items.GetItem(i);
                    if (!item.HasNoData())
                        continue;

                    // Each row copies current and puts the no-data item's index in the children's
                    // field slot.
                    int[] itemRow = new int[current.Length];
                    Array.Copy(current, 0, itemRow, 0, itemRow.Length);
                    itemRow[4 + depth + 1] = i;
                    rows.Add(itemRow);
                    lastItem = itemRow;
                }
            }

            // After such rows, current is replaced by a copy of the last one. The writes below
            // then go to that copy and no longer reach the caller's array.
            if (lastItem != null)
            {
                current = new int[current.Length];
                Array.Copy(lastItem, current, current.Length);
            }

            current[0] = depth;

            // Subtotals here depend on the field's ShowSubtotals flag. A default subtotal gives
            // one type-1 row; otherwise there is one row per function bit that is set.
            if (field.ShowSubtotals())
            {
                if (field.HasDefaultSubtotal())
                {
                    int[] subtotal = new int[current.Length];
                    Array.Copy(current, 4, subtotal, 4, subtotal.Length - 4);
                    subtotal[0] = depth;
                    subtotal[1] = 1;
                    subtotal[2] = depth + 1;
                    subtotal[3] = 512;
                    rows.Add(subtotal);
                }
                else if (!field.HasNoSubtotals())
                {
                    for (int function = 1; function < 12; function++)
                    {
                        if (!field.HasSubtotal(1 << function))
                            continue;

                        int[] subtotal = new int[current.Length];
                        Array.Copy(current, 4, subtotal, 4, subtotal.Length - 4);
                        subtotal[0] = depth;
                        subtotal[1] = function + 1;
                        subtotal[2] = depth + 1;
                        subtotal[3] = 512;
                        rows.Add(subtotal);
                    }
                }
            }

            // Only fields flagged in blankLines add a blank type-14 row after their subtotals.
            if (!blankLines[depth])
                return;

            int[] blank = new int[current.Length];
            blank[0] = depth;
            blank[1] = 14;
            blank[2] = 1;
            blank[3] = 8192;
            // At depth 0 there are no ancestor slots to copy.
            if (depth != 0)
            {
                Array.Copy(current, 4, blank, 4, depth);
            }
            blank[4 + depth] = level;
            rows.Add(blank);
            return;
        }

        if (leaves != null)
        {
            bool found = false;
            foreach (ItemTreeNode leaf in leaves)
            {
                if (leaf.level == level)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                leaves.Add(this);
        }

        int[] line = new int[current.Length];
        // The first line of a top-level subtree clears slot 3 and fills this node's slot and every
        // ancestor slot from the parent chain.
        if (current[0] == -1)
        {
            line[0] = 0;
            line[1] = 0;
            line[2] = fields.Count();
            line[3] = 0;
            line[4 + depth] = level;

            ItemTreeNode node = parent;
            for (int i = depth - 1; i >= 0; i--)
            {
                line[4 + i] = node.level;
                node = node.parent;
            }

            Array.Copy(line, 0, current, 0, line.Length);
        }
        else
        {
            Array.Copy(current, 0, line, 0, line.Length);

            // A first child refreshes the slots from depth current[0] down to its own, because
            // those ancestors may have changed since the previous line.
            if (parent.childList[0] == this)
            {
                ItemTreeNode node = this;
                for (int i = depth; i >= current[0]; i--)
                {
                    line[4 + i] = current[4 + i] = node.level;
                    node = node.parent;
                }
            }
            else
            {
                line[0] = current[0] = depth;
                line[4 + depth] = current[4 + depth] = level;
            }
        }

        rows.Add(line);
    }
}
