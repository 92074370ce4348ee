/*
 * Stacks layout components vertically, one direction group at a time, editing their uzs rectangles
 * in place. The recursive method takes the first pending index and moves every pending index with
 * the same ᜅ() code into a group. It hands the group to a five-argument ᜀ overload, then moves the
 * group's first component away from its neighbour in the item list when the check ᜀ(rect, rect,
 * gap) returns true. Each later member is then chained a gap away from the one before it. If the
 * last member ends above 0 or past the page value, the whole group is added to outside, and the
 * method recurses on what is left of pending. A separate helper splits an index list into four
 * lists by ᜅ() code.
 */
using System;
using System.Drawing;
using System.Collections;

#region spire

internal partial struct spr᪵
{
    // line up components below each other!
    private static void ᜁ(auh layout, ArrayList pending,
                      Rectangle area,
                      Rectangle bounds,
                      ArrayList outside)
    {
        ayk page = layout.ᜯ();
        // An empty pending list ends the recursion. Each call removes at least the first index, so
        // the depth is at most the number of pending entries.
        if (pending.Count < 1)
        {
            return;
        }

        float gap = wgk;
        sprἤ items = layout.ᜏ();
        // pending holds boxed int indexes into the item list. The caller's list is changed: this
        // index and every index of the same code are removed from it.
        int firstIndex = (int)pending[0];
        bpa first = items.ᜁ(firstIndex).ᜠ();
        pending.RemoveAt(0);
        ArrayList group = new ArrayList();
        group.Add(firstIndex);
        ᜀ(layout, group, pending, first);

        // Codes 1 and 4 stack upward and test the upper screen edge at 0. Codes 2 and 3 stack
        // downward and test the page value. Any other code leaves its group removed from pending
        // but unplaced.
        switch (first.ᜅ())
        {
            case 1:
                {
                    ᜀ(layout, group, 0, group.Count - 1, true);
                    bpa current = layout.ᜏ().ᜁ((int)group[0]).ᜠ();
                    bpa neighbour;
                    // The neighbour is the next item in list order, wrapping to item 0 when the
                    // group starts at the last index.
                    if ((int)group[0] != items.Count - 1)
                    {
                        neighbour = items.ᜁ((int)group[0] + 1).ᜠ();
                    }
                    else
                    {
                        neighbour = items.ᜁ(0).ᜠ();
                    }
                    // Example: current.Bottom = 110, neighbour.Y = 100, gap = 5 gives distance 10
                    // and half 7.5. If neighbour.uzy is false, only current moves up by 15.
                    // Otherwise current moves up 7.5 and neighbour down 7.5, still 15 apart in
                    // total.
                    if (ᜀ(current.uzs, neighbour.uzs, gap))
                    {
                        float distance = Math.Abs(neighbour.uzs.Y - current.uzs.Bottom);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.uzy)
                        {
                            current.uzs.Y -= distance + gap;
                        }
                        else
                        {
                            current.uzs.Y -= half;
                            neighbour.uzs.Y += half;
                        }
                    }
                    // linking
                    for (int k = 1; k < group.Count; k++)
                    {
                        // Places each member directly above the previous one. With current.Y =
                        // 100, next.Y = 120, next.Bottom = 150 and gap 5, space is 50, so next.Y
                        // becomes 65. Its bottom becomes 95, exactly gap above current.
                        bpa next = layout.ᜏ().ᜁ((int)group[k]).ᜠ();
                        float space = next.uzs.Bottom - current.uzs.Y;
                        next.uzs.Y -= space + gap;
                        current = next;
                    }
                    bpa last = layout.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
                    // Only the last member is checked, because after chaining it is the highest
                    // one. A negative top sends every index of the group to outside.
                    if (last.uzs.Y < 0f)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            outside.Add(group[k]);
                        }
                    }
                    break;
                }
            case 2:
                {
                    ᜀ(layout, group, 0, group.Count - 1, false);
                    bpa current = layout.ᜏ().ᜁ((int)group[0]).ᜠ();
                    bpa neighbour;
                    // Here the neighbour is the previous item, wrapping to the last item when the
                    // group starts at index 0. Current is pushed down instead of up.
                    if ((int)group[0] != 0)
                    {
                        neighbour = items.ᜁ((int)group[0] - 1).ᜠ();
                    }
                    else
                    {
                        neighbour = items.ᜁ(items.Count - 1).ᜠ();
                    }
                    if (ᜀ(current.uzs, neighbour.uzs, gap))
                    {
                        float distance = Math.Abs(neighbour.uzs.Bottom - current.uzs.Y);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.uzy)
                        {
                            current.uzs.Y += distance + gap;
                        }
                        else
                        {
                            current.uzs.Y += half;
                            neighbour.uzs.Y -= half;
                        }
                    }
                    // measure out stuff
                    for (int k = 1; k < group.Count; k++)
                    {
                        // Sets next.Y to current.Bottom + gap, so each member starts just below
                        // the previous one. For example, a bottom of 80 and gap 5 give 85.
                        bpa next = layout.ᜏ().ᜁ((int)group[k]).ᜠ();
                        float space = current.uzs.Bottom - next.uzs.Y;
                        next.uzs.Y += space + gap;
                        current = next;
                    }
                    bpa last = layout.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
                    // The last member is the lowest after chaining. If its top is past the value
                    // returned by the page, the whole group goes to outside.
                    if (last.uzs.Y > page.__n353581f5e56762bc03effb33())
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            outside.Add(group[k]);
                        }
                    }
                    break;
                }
            // Code 3 uses the next-item neighbour and the true flag, like code 1, but pushes
            // downward like code 2.
            case 3:
                {
                    ᜀ(layout, group, 0, group.Count - 1, true);
                    bpa current = layout.ᜏ().ᜁ((int)group[0]).ᜠ();
                    bpa neighbour;
                    if ((int)group[0] != items.Count - 1)
                    {
                        neighbour = items.ᜁ((int)group[0] + 1).ᜠ();
                    }
                    else
                    {
                        neighbour = items.ᜁ(0).ᜠ();
                    }
                    if (ᜀ(current.uzs, neighbour.uzs, gap))
                    {
                        float distance = Math.Abs(neighbour.uzs.Bottom - current.uzs.Y);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.uzy)
                        {
                            current.uzs.Y += distance + gap;
                        }
                        else
                        {
                            current.uzs.Y += half;
                            neighbour.uzs.Y -= half;
                        }
                    }
                    // measure out stuff
                    for (int k = 1; k < group.Count; k++)
                    {
                        bpa next = layout.ᜏ().ᜁ((int)group[k]).ᜠ();
                        // The distance is absolute. If next starts at or above current's bottom,
                        // it ends at current.Bottom + gap. If it starts lower, it moves further
                        // down by that gap plus the separation it already had.
                        float space = Math.Abs(current.uzs.Bottom - next.uzs.Y);
                        next.uzs.Y += space + gap;
                        current = next;
                    }
                    bpa last = layout.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
                    if (last.uzs.Y > page.__n353581f5e56762bc03effb33())
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            outside.Add(group[k]);
                        }
                    }
                    break;
                }
            // Code 4 uses the previous-item neighbour and the false flag, like code 2, but pushes
            // upward like code 1.
            case 4:
                {
                    ᜀ(layout, group, 0, group.Count - 1, false);
                    bpa current = layout.ᜏ().ᜁ((int)group[0]).ᜠ();
                    bpa neighbour;
                    if ((int)group[0] != 0)
                    {
                        neighbour = items.ᜁ((int)group[0] - 1).ᜠ();
                    }
                    else
                    {
                        neighbour = items.ᜁ(items.Count - 1).ᜠ();
                    }
                    if (ᜀ(current.uzs, neighbour.uzs, gap))
                    {
                        float distance = Math.Abs(neighbour.uzs.Y - current.uzs.Bottom);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.uzy)
                        {
                            current.uzs.Y -= distance + gap;
                        }
                        else
                        {
                            current.uzs.Y -= half;
                            neighbour.uzs.Y += half;
                        }
                    }
                    // linking
                    for (int k = 1; k < group.Count; k++)
                    {
                        bpa next = layout.ᜏ().ᜁ((int)group[k]).ᜠ();
                        // With the absolute distance, next's bottom lands exactly gap above
                        // current's top only when next starts at or below that top.
                        float space = Math.Abs(current.uzs.Y - next.uzs.Bottom);
                        next.uzs.Y -= space + gap;
                        current = next;
                    }
                    bpa last = layout.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
                    if (last.uzs.Y < 0f)
                    {
                        for (int k = 0; k < group.Count; k++)
                        {
                            outside.Add(group[k]);
                        }
                    }
                    break;
                }
        }

        // Recurses with the shrunken pending list. The outside list accumulates across all calls.
        ᜁ(layout, pending, area, bounds, outside);
    }

    /// <summary>
    /// Forwards unchanged to the recursive placement method.
    /// </summary>
    private static void ᜀ(auh layout, ArrayList pending,
                      Rectangle area,
                      Rectangle bounds,
                      ArrayList outside)
    {
        ᜁ(layout, pending, area, bounds, outside);
    }

    /// <summary>
    /// moves all pending components that share the direction of the given
    /// component into the group
    /// </summary>
    private static ArrayList ᜀ(auh layout, ArrayList group, ArrayList pending,
                            bpa reference)
    {
        for (int i = 0; i < pending.Count; i++)
        {
            bpa n = layout.ᜏ().
                ᜁ((int)pending[i]).ᜠ();
                
            // An index whose code differs stays in pending for a later recursive call.
            if (n.ᜅ() != reference.ᜅ())
            {
                continue;
            }
            group.Add(pending[i]);
            pending.RemoveAt(i);
            // Steps back so the element that shifted into slot i after RemoveAt is not skipped.
            i--;
        }
        // Returns the same list it was given, now extended, not a copy.
        return group;
    }
    
    private static object[] ᜀ(auh layout, ArrayList indexes)
    {
        // One list per code, so slot 0 holds code 1 through slot 3 holding code 4, each kept in
        // input order.
        object[] queues = {
                new ArrayList(),
                new ArrayList(),
                new ArrayList(),
                new ArrayList()
            };
            
        for (int i = 0; i < indexes.Count; i++)
        {
            bpa n = layout.ᜏ().
                ᜁ((int)indexes[i]).ᜠ();
            // Indexes whose code is outside 1 to 4 go into no list and are dropped.
            switch (n.ᜅ())
            {
                case 1:
                    {
                        ((ArrayList)queues[0]).Add(indexes[i]);
                        break;
                    }
                case 2:
                    {
                        ((ArrayList)queues[1]).Add(indexes[i]);
                        break;
                    }
                case 3:
                    {
                        ((ArrayList)queues[2]).Add(indexes[i]);
                        break;
                    }
                case 4:
                    {
                        ((ArrayList)queues[3]).Add(indexes[i]);
                        break;
                    }
            }
        }
            
        return queues;
    }
}

#endregion
