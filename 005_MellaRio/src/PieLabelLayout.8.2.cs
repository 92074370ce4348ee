/*
 * Moves label rectangles vertically so that labels sharing the same atsl() value stop overlapping,
 * keeping at least LineSpacingFactor between neighbours. ArrangeItems and StackItems each take an
 * index list and pull out the first index together with every other index of the same atsl()
 * value, using TakeOverlapping. They order that group with PermuteRange, separate its head from
 * the adjacent ValueList entry, then chain the remaining items upward or downward from the head. A
 * group whose last rectangle ends above Y 0 or past the chart area's bound is appended to
 * overlappedNode, and processing recurses through ArrangeItems until the input list is empty.
 * PartitionItems splits an index list into four lists by the same atsl() value.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    #region attemp dispatch if parent overlapped
    /// <summary>
    /// Consumes parents: each call removes a whole atsl() group, so the caller's list ends empty,
    /// and the call depth is one more than the number of distinct atsl() values in it.
    /// overlappedNode is only appended to and never cleared, so the caller decides whether it
    /// starts empty. Entries are cast with (int), so both lists must hold boxed ints.
    /// </summary>
    private static void ArrangeItems(DataSeries2 writer, ArrayList parents, Rectangle parentRec, Rectangle siblingRec, ArrayList overlappedNode)
    {
        ChartArea viewport = writer.afvk();
        // An empty list ends the recursion started at the bottom of this method.
        if (parents.Count < 1)
        {
            return;
        }

        // LineSpacingFactor is used directly as a gap, in the same units as the rectangle
        // coordinates.
        float minDy = LineSpacingFactor;      //Minimum dispatch 最小间距
        ValueList things = writer.afvs();

        // The first remaining index picks the group; removing it before TakeOverlapping keeps it
        // from being matched a second time and added to temp twice.
        int parentIndex = (int)parents[0];
        LabelInfo parent = things.hgz(parentIndex).aqkl();
        parents.RemoveAt(0);

        ArrayList temp = new ArrayList();
        temp.Add(parentIndex);
        // Afterwards temp holds the head index followed by every other index from parents with the
        // same atsl() value, in list order, and those indices are gone from parents.
        TakeOverlapping(writer, temp, parents, parent);

        // Values 1 to 4 pick the direction of the pass; any other value matches no case, so its
        // group leaves parents without being moved or reported.
        int type = parent.atsl();
        switch (type)
        {
            // Case 1 orders the group with PermuteRange(..., true), compares the head with the
            // next ValueList entry, stacks the rest upward, and checks for spill at Y < 0.
            case 1:
                {
                    if (writer.afvs().hgz((int)temp[0]).aqkl().atsb >= 0d)
                    {
                        PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    }
                    else
                    {
                        PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    }
                    // Re-read the head after PermuteRange, because the reordering can change which
                    // index is first.
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    // The neighbour is the next entry, wrapping from the last index to 0, so the
                    // list is treated as a ring.
                    if ((int)temp[0] == things.Count - 1)
                    {
                        sibling = things.hgz(0).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] + 1).aqkl();
                    }

                    // When the head and its neighbour are within minDy, they are pushed apart.
                    // Example: the neighbour's top lies 4 above the head's bottom and minDy is 2,
                    // so distance is 4 and tan is 3. Moving the head up 3 and the neighbour down 3
                    // leaves a gap of exactly 2. A neighbour with atsc false stays put, and the
                    // head alone moves the full 6, which gives the same gap.
                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Y - parent.atrw.Bottom);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y -= tan;
                            sibling.atrw.Y += tan;
                        }
                        else
                        {
                            parent.atrw.Y -= distance + minDy;
                        }
                    }

                    // Each later item is placed so that its bottom sits minDy above the previous
                    // item's top. Example: previous top 100, child top 95 with height 10, minDy 2.
                    // Distance is 5, so the child's Y becomes 88 and its bottom 98. The child then
                    // becomes the reference for the next item.
                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        float distance = child.atrw.Bottom - parent.atrw.Y;
                        child.atrw.Y -= distance + minDy;
                        parent = child;
                    }

                    // The last item is the highest one. If its top is negative, the whole group is
                    // reported in overlappedNode, not only the item that went past.
                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y < 0f)
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            // Case 2 mirrors case 1: it uses PermuteRange with false, its neighbour is the
            // previous entry, and the group is pushed downward.
            case 2:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, false);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    // Index 0 wraps to the last entry.
                    if ((int)temp[0] == 0)
                    {
                        sibling = things.hgz(things.Count - 1).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] - 1).aqkl();
                    }

                    // Here the neighbour's bottom is compared with the head's top. The head moves
                    // down, and the neighbour moves up when atsc is true, by the same tan or
                    // distance-plus-minDy amounts as in case 1.
                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Bottom - parent.atrw.Y);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y += tan;
                            sibling.atrw.Y -= tan;
                        }
                        else
                        {
                            parent.atrw.Y += distance + minDy;
                        }
                    }

                    // Without Math.Abs, each child's top is set to exactly the previous bottom
                    // plus minDy, whether it started above or below that point.
                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        float distance = parent.atrw.Bottom - child.atrw.Y;
                        child.atrw.Y += distance + minDy;
                        parent = child;
                    }

                    // The last item is the lowest one. The group is reported when its top exceeds
                    // the value returned by viewport.__n4e07408562bedb8b60ce05c1().
                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y > viewport.__n4e07408562bedb8b60ce05c1())
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            // Case 3 pairs case 1's ordering and neighbour choice (PermuteRange true, next entry
            // with wrap) with case 2's downward direction and bound check.
            case 3:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == things.Count - 1)
                    {
                        sibling = things.hgz(0).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] + 1).aqkl();
                    }

                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        // This uses the same distance measure as case 2: the neighbour's bottom
                        // against the head's top.
                        float distance = Math.Abs(sibling.atrw.Bottom - parent.atrw.Y);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y += tan;
                            sibling.atrw.Y -= tan;
                        }
                        else
                        {
                            parent.atrw.Y += distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // Math.Abs changes the result when the child already starts below the
                        // previous bottom. For a previous bottom of 50, child top 60 and minDy 2,
                        // distance is 10 and the child moves to 72. A child starting at or above
                        // 50 ends at 52, as in case 2.
                        float distance = Math.Abs(parent.atrw.Bottom - child.atrw.Y);
                        child.atrw.Y += distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y > viewport.__n4e07408562bedb8b60ce05c1())
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            // Case 4 pairs case 2's ordering and neighbour choice (PermuteRange false, previous
            // entry with wrap) with case 1's upward direction and Y < 0 check.
            case 4:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, false);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == 0)
                    {
                        sibling = things.hgz(things.Count - 1).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] - 1).aqkl();
                    }

                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Y - parent.atrw.Bottom);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y -= tan;
                            sibling.atrw.Y += tan;
                        }
                        else
                        {
                            parent.atrw.Y -= distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // As in case 3, Math.Abs means a child whose bottom is already above the
                        // previous top moves further up. A child whose bottom is at or below that
                        // top ends with its bottom minDy above it.
                        float distance = Math.Abs(parent.atrw.Y - child.atrw.Bottom);
                        child.atrw.Y -= distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y < 0f)
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
        }

        // Recurse on what remains of parents. Each level removes at least the head, so the
        // recursion always ends.
        ArrangeItems(writer, parents, parentRec, siblingRec, overlappedNode);
    }
    #endregion

    //Moves the nodes of the children collection that belong to the same
    //tree as the specified root into the order collection.
    private static ArrayList TakeOverlapping(DataSeries2 writer, ArrayList order, ArrayList children, LabelInfo titleRoot)
    {
        // Matching is by equal atsl() values. Items are appended in the order they appear in
        // children, and k-- after RemoveAt revisits the slot the next element shifted into, so no
        // element is skipped.
        for (int k = 0; k < children.Count; k++)
        {
            int father = (int)children[k];
            LabelInfo comp = writer.afvs().hgz(father).aqkl();
            if (comp.atsl() != titleRoot.atsl())
            {
                continue;
            }

            order.Add(children[k]);
            children.RemoveAt(k);
            k--;
        }

        // Returns the same order list it was given, now extended.
        return order;
    }

    /// <summary>
    /// Buckets indices by atsl(): value 1 goes to nodes[0], 2 to nodes[1], 3 to nodes[2] and 4 to
    /// nodes[3], and any other value is dropped. children is only read, and each bucket keeps the
    /// input order. The result is object[], so callers must cast each slot to ArrayList.
    /// </summary>
    private static object[] PartitionItems(DataSeries2 writer, ArrayList children)
    {
        object[] nodes = new object[4];

        nodes[0] = new ArrayList();
        nodes[1] = new ArrayList();
        nodes[2] = new ArrayList();
        nodes[3] = new ArrayList();

        for (int k = 0; k < children.Count; k++)
        {
            int father = (int)children[k];
            LabelInfo comp = writer.afvs().hgz(father).aqkl();
            int bl = comp.atsl();
            switch (bl)
            {
                case 1:
                    ((ArrayList)nodes[0]).Add(children[k]);
                    // continue inside the switch moves on to the next loop iteration.
                    continue;
                case 2:
                    ((ArrayList)nodes[1]).Add(children[k]);
                    continue;
                case 3:
                    ((ArrayList)nodes[2]).Add(children[k]);
                    continue;
                case 4:
                    ((ArrayList)nodes[3]).Add(children[k]);
                    continue;
            }
        }

        return nodes;
    }

    #region expected  期望坐标 被影响的节点序号集
    /// <summary>
    /// Handles the first atsl() group step for step as ArrangeItems does, then hands the rest of
    /// parents to ArrangeItems instead of recursing into itself. Only the first group passes
    /// through this method. It empties parents and appends to overlappedNode in the same way as
    /// ArrangeItems.
    /// </summary>
    private static void StackItems(DataSeries2 writer, ArrayList parents, Rectangle parentRec, Rectangle siblingRec, ArrayList overlappedNode)
    {
        ChartArea viewport = writer.afvk();
        if (parents.Count < 1)
        {
            return;
        }

        float minDy = LineSpacingFactor;
        ValueList things = writer.afvs();
        int parIndex = (int)parents[0];
        LabelInfo parent = things.hgz(parIndex).aqkl();
        // Removing the head before matching keeps it from appearing twice in temp.
        parents.RemoveAt(0);

        ArrayList temp = new ArrayList();
        temp.Add(parIndex);
        TakeOverlapping(writer, temp, parents, parent);

        int type = parent.atsl();
        switch (type)
        {
            case 1:
                {
                    if (writer.afvs().hgz((int)temp[0]).aqkl().atsb >= 0d)
                    {
                        PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    }
                    else
                    {
                        PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    }
                    // Re-read the head, because PermuteRange may have put a different index first.
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == things.Count - 1)
                    {
                        sibling = things.hgz(0).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] + 1).aqkl();
                    }

                    // This uses the same separation rule as case 1 of ArrangeItems: after the
                    // move, the head's bottom and the neighbour's top are minDy apart.
                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Y - parent.atrw.Bottom);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y -= tan;
                            sibling.atrw.Y += tan;
                        }
                        else
                        {
                            parent.atrw.Y -= distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // The child's bottom is set to minDy above the previous item's top, with
                        // no Math.Abs, so overlap and gap are both corrected.
                        float distance = child.atrw.Bottom - parent.atrw.Y;
                        child.atrw.Y -= distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y < 0f)
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            case 2:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, false);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == 0)
                    {
                        sibling = things.hgz(things.Count - 1).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] - 1).aqkl();
                    }

                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Bottom - parent.atrw.Y);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y += tan;
                            sibling.atrw.Y -= tan;
                        }
                        else
                        {
                            parent.atrw.Y += distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // Each child's top becomes the previous item's bottom plus minDy, building
                        // the group downward.
                        float distance = parent.atrw.Bottom - child.atrw.Y;
                        child.atrw.Y += distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y > viewport.__n4e07408562bedb8b60ce05c1())
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            case 3:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, true);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == things.Count - 1)
                    {
                        sibling = things.hgz(0).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] + 1).aqkl();
                    }

                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Bottom - parent.atrw.Y);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y += tan;
                            sibling.atrw.Y -= tan;
                        }
                        else
                        {
                            parent.atrw.Y += distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // With Math.Abs, a child already below the previous bottom is pushed
                        // further down rather than pulled up.
                        float distance = Math.Abs(parent.atrw.Bottom - child.atrw.Y);
                        child.atrw.Y += distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y > viewport.__n4e07408562bedb8b60ce05c1())
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
            case 4:
                {
                    PermuteRange(writer, temp, 0, temp.Count - 1, false);
                    parent = writer.afvs().hgz((int)temp[0]).aqkl();

                    LabelInfo sibling;
                    if ((int)temp[0] == 0)
                    {
                        sibling = things.hgz(things.Count - 1).aqkl();
                    }
                    else
                    {
                        sibling = things.hgz((int)temp[0] - 1).aqkl();
                    }

                    if (RectanglesWithinTolerance(parent.atrw, sibling.atrw, minDy))
                    {
                        float distance = Math.Abs(sibling.atrw.Y - parent.atrw.Bottom);
                        float tan = (distance + minDy) / 2f;
                        if (sibling.atsc)
                        {
                            parent.atrw.Y -= tan;
                            sibling.atrw.Y += tan;
                        }
                        else
                        {
                            parent.atrw.Y -= distance + minDy;
                        }
                    }

                    for (int counter = 1; counter < temp.Count; counter++)
                    {
                        LabelInfo child = writer.afvs().hgz((int)temp[counter]).aqkl();
                        // With Math.Abs, a child already above the previous top is pushed further
                        // up rather than pulled down.
                        float distance = Math.Abs(parent.atrw.Y - child.atrw.Bottom);
                        child.atrw.Y -= distance + minDy;
                        parent = child;
                    }

                    parent = writer.afvs().hgz((int)temp[temp.Count - 1]).aqkl();
                    if (parent.atrw.Y < 0f)
                    {
                        for (int gg = 0; gg < temp.Count; gg++)
                        {
                            overlappedNode.Add((int)temp[gg]);
                        }
                    }
                    break;
                }
        }

        // The remaining groups continue in ArrangeItems, which recurses until parents is empty.
        ArrangeItems(writer, parents, parentRec, siblingRec, overlappedNode);
    }
    #endregion
}
