internal partial struct LayoutEngine
{
    /// <summary>
    /// Builds rows in two passes. First, each series gets a row at its position. Then each cursor
    /// gets a row at the series count plus its own offset. A row is made only when sourceCells has
    /// no cell at that position, or when the cell found there fails the __n4a44dc15364204a80fe80e90
    /// check. Cells that pass that check produce no row.
    /// </summary>
    internal static void BuildRows(PlotArea2 plotArea)
    {
        System.Collections.ArrayList seriesList = plotArea.aleg().owa();
        ChartPanel panel = plotArea.alef();
        CategoryList sourceCells = panel.rxo();
        // rows is the list that receives the new rows; sourceCells is only read, through owi, to
        // find an existing cell at a position.
        CategoryList rows = panel.rxn();
        bool useCursors = true;

        for (int index = 0; index < seriesList.Count; index++)
        {
            Series2 series = (Series2)seriesList[index];
            // Only the first series decides which cursor list is read later: if its check returns
            // true, owd is used instead of owc.
            if (index == 0 && series.__n9f14025af0065b30e47e23eb())
            {
                useCursors = false;
            }

            int position = series.__n6b86b273ff34fce19d6b804e();
            Cell5 cell = sourceCells.owi(position);
            if (cell == null)
            {
                // No cell exists at this position, so the row carries only the series' own values
                // and the Series kind.
                Cell5 row = new Cell5(plotArea, panel, position);
                row.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                row.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
                row.__n5feceb66ffc86f38d952786c(series);
                // Series rows are appended in list order, with no sorting.
                rows.__n5feceb66ffc86f38d952786c(row);
            }
            else if (!cell.__n4a44dc15364204a80fe80e90())
            {
                // When an existing cell fails the check, the new row also copies two values from
                // that cell, in addition to what the series provides.
                Cell5 row = new Cell5(plotArea, panel, position);
                row.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                row.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
                row.__n5feceb66ffc86f38d952786c(series);
                row.__n5feceb66ffc86f38d952786c(cell.__n6b86b273ff34fce19d6b804e());
                row.__n5feceb66ffc86f38d952786c(cell.__nd4735e3a265e16eee03f5971());
                rows.__n5feceb66ffc86f38d952786c(row);
            }
        }

        if (useCursors)
        {
            System.Collections.ArrayList cursors = plotArea.aleg().owc();
            // Sorted insertion starts at the last series row, or at 0 when there are no rows.
            // Earlier series rows are never passed over, so a cursor row can land only before the
            // last series row or after it. With 3 series rows, start is 2.
            int start = rows.Count > 0 ? rows.Count - 1 : 0;
            for (int index = 0; index < cursors.Count; index++)
            {
                NodeCursor cursor = (NodeCursor)cursors[index];
                // Cursor positions are offset by the series count. With 4 series and a cursor
                // value of 2, the position looked up is 6.
                int position = seriesList.Count + cursor.__n3fdba35f04dc8c462986c992();
                Cell5 cell = sourceCells.owi(position);
                if (cell == null)
                {
                    Cell5 row = new Cell5(plotArea, panel, position);
                    row.__n5feceb66ffc86f38d952786c(cursor.__n2c624232cdd221771294dfbb());
                    row.__n5feceb66ffc86f38d952786c(ElementKind3.Group);
                    row.__n5feceb66ffc86f38d952786c(cursor.abit().abjd());
                    row.__n5feceb66ffc86f38d952786c(cursor);
                    // Unlike series rows, cursor rows go through InsertSorted, so their order
                    // follows __n4e07408562bedb8b60ce05c1 rather than list order.
                    InsertSorted(row, rows, start);
                }
                else if (!cell.__n4a44dc15364204a80fe80e90())
                {
                    Cell5 row = new Cell5(plotArea, panel, position);
                    row.__n5feceb66ffc86f38d952786c(cursor.__n2c624232cdd221771294dfbb());
                    row.__n5feceb66ffc86f38d952786c(ElementKind3.Group);
                    row.__n5feceb66ffc86f38d952786c(cursor.abit().abjd());
                    row.__n5feceb66ffc86f38d952786c(cursor);
                    row.__n5feceb66ffc86f38d952786c(cell.__n6b86b273ff34fce19d6b804e());
                    row.__n5feceb66ffc86f38d952786c(cell.__nd4735e3a265e16eee03f5971());
                    InsertSorted(row, rows, start);
                }
            }
        }
        else
        {
            // This branch matches the one above except that it iterates owd instead of owc.
            System.Collections.ArrayList cursors = plotArea.aleg().owd();
            int start = rows.Count > 0 ? rows.Count - 1 : 0;
            for (int index = 0; index < cursors.Count; index++)
            {
                NodeCursor cursor = (NodeCursor)cursors[index];
                int position = seriesList.Count + cursor.__n3fdba35f04dc8c462986c992();
                Cell5 cell = sourceCells.owi(position);
                if (cell == null)
                {
                    Cell5 row = new Cell5(plotArea, panel, position);
                    row.__n5feceb66ffc86f38d952786c(cursor.__n2c624232cdd221771294dfbb());
                    row.__n5feceb66ffc86f38d952786c(ElementKind3.Group);
                    row.__n5feceb66ffc86f38d952786c(cursor.abit().abjd());
                    row.__n5feceb66ffc86f38d952786c(cursor);
                    InsertSorted(row, rows, start);
                }
                else if (!cell.__n4a44dc15364204a80fe80e90())
                {
                    Cell5 row = new Cell5(plotArea, panel, position);
                    row.__n5feceb66ffc86f38d952786c(cursor.__n2c624232cdd221771294dfbb());
                    row.__n5feceb66ffc86f38d952786c(ElementKind3.Group);
                    row.__n5feceb66ffc86f38d952786c(cursor.abit().abjd());
                    row.__n5feceb66ffc86f38d952786c(cursor);
                    row.__n5feceb66ffc86f38d952786c(cell.__n6b86b273ff34fce19d6b804e());
                    row.__n5feceb66ffc86f38d952786c(cell.__nd4735e3a265e16eee03f5971());
                    InsertSorted(row, rows, start);
                }
            }
        }
    }

    /// <summary>
    /// Inserts item before the first element, at or after startIndex, whose key is strictly greater
    /// than the item's key. Elements with an equal key stay ahead of the item. If no key is
    /// greater, or the list is empty, the item is appended. For keys [1,3,5] with start 0, an item
    /// with key 3 is placed at index 2.
    /// </summary>
    private static void InsertSorted(Cell5 item, CategoryList list, int startIndex)
    {
        int index;
        bool inserted;
        inserted = true;
        if (list.Count != 0)
        {
            inserted = false;
            // If startIndex is at or beyond Count the loop does not run, and the item is appended.
            for (index = startIndex; index < list.Count; index++)
            {
                if (list.owh(index).__n4e07408562bedb8b60ce05c1() > item.__n4e07408562bedb8b60ce05c1())
                {
                    list.__n5feceb66ffc86f38d952786c(index, item);
                    inserted = true;
                    break;
                }
            }
        }

        if (!inserted)
        {
            list.__n5feceb66ffc86f38d952786c(item);
        }
    }

    /// <summary>
    /// Gathers agwr().Count for every series, sorts the counts ascending and returns the last one,
    /// which is the largest. For counts 4, 7 and 2 it returns 7; an empty list returns 0.
    /// </summary>
    internal static int MaxColumnCount(System.Collections.IList seriesList)
    {
        System.Collections.ArrayList counts;
        int index;
        counts = new System.Collections.ArrayList();
        for (index = 0; index < seriesList.Count; index++)
        {
            counts.Add(((Series2)seriesList[index]).agwr().Count);
        }

        counts.Sort();
        return counts.Count > 0 ? (int)counts[counts.Count - 1] : 0;
    }

    /// <summary>
    /// Merges the bounds of each group from Partition. The first group whose ComputeBounds reports
    /// a result sets the range, and each later group can only widen it. The canvas then has the
    /// final say over either end, and the return value comes only from AllEntriesValid.
    /// </summary>
    internal static bool GetExtent(System.Collections.IList seriesList, out double minimum, out double maximum, Canvas2 canvas)
    {
        bool found;
        System.Collections.IList groups;
        double groupMinimum;
        double groupMaximum;
        int firstValid;
        int index;
        groups = LayoutEngine.Partition(seriesList);
        minimum = 0;
        maximum = 0;
        // firstValid moves forward by one for each leading group that reports no bounds. If groups
        // 0 and 1 report nothing and group 2 reports 3..9, firstValid ends at 2 and the range
        // starts as 3..9.
        firstValid = 0;
        for (index = 0; index < groups.Count; index++)
        {
            found = LayoutEngine.ComputeBounds((System.Collections.ArrayList)groups[index], out groupMinimum, out groupMaximum);
            if (index == firstValid)
            {
                if (!found)
                {
                    firstValid++;
                    continue;
                }

                minimum = groupMinimum;
                maximum = groupMaximum;
            }
            else
            {
                if (groupMinimum < minimum)
                {
                    minimum = groupMinimum;
                }

                if (groupMaximum > maximum)
                {
                    maximum = groupMaximum;
                }
            }
        }

        // When no group produced bounds and exactly one of the two canvas flags is set, the range
        // falls back to 0..1. Whichever side's flag is unset is written back to the canvas as 0 or
        // 1.
        if (firstValid == groups.Count && canvas.__n670671cd97404156226e5079() != canvas.__n59e19706d51d39f66711c265())
        {
            minimum = 0;
            maximum = 1;
            if (!canvas.__n670671cd97404156226e5079())
            {
                canvas.__nef2d127de37b942baad06145(0d);
            }

            if (!canvas.__n59e19706d51d39f66711c265())
            {
                canvas.aruj(1d);
            }

            return AllEntriesValid(seriesList);
        }

        // Otherwise each end whose flag is unset is replaced by the canvas value. That value first
        // passes through aruh when __ne7f6c011776e8db7cd330b54 is true.
        if (!canvas.__n670671cd97404156226e5079())
        {
            minimum = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4()) : canvas.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (!canvas.__n59e19706d51d39f66711c265())
        {
            maximum = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c()) : canvas.__nb17ef6d19c7a5b1ee83b907c();
        }

        // This result does not depend on whether any bounds were found.
        return AllEntriesValid(seriesList);
    }

    /// <summary>
    /// Splits the series into at most three groups. The first holds series that agwi matches
    /// against the first series' kind. The second holds those that match the first remaining
    /// series' kind. The third holds everything left over. Empty groups are left out. The list must
    /// hold at least one series, because index 0 is read directly.
    /// </summary>
    private static System.Collections.IList Partition(System.Collections.IList seriesList)
    {
        System.Collections.ArrayList result;
        System.Collections.ArrayList remaining;
        System.Collections.ArrayList firstGroup;
        System.Collections.ArrayList secondGroup;
        System.Collections.ArrayList pending;
        Series2 reference;
        reference = (Series2)seriesList[0];
        result = new System.Collections.ArrayList();
        remaining = new System.Collections.ArrayList();
        firstGroup = new System.Collections.ArrayList();
        foreach (Series2 series in seriesList)
        {
            if (series.agwi(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
            {
                firstGroup.Add(series);
            }
            else
            {
                remaining.Add(series);
            }
        }

        if (firstGroup.Count > 0)
        {
            result.Add(firstGroup);
        }

        secondGroup = new System.Collections.ArrayList();
        if (remaining.Count > 0)
        {
            reference = (Series2)remaining[0];
            // The leftover series are copied into pending, so remaining can be cleared and
            // refilled during the loop with those that do not match the second reference.
            pending = new System.Collections.ArrayList();
            pending.AddRange(remaining);
            remaining.Clear();
            foreach (Series2 series in pending)
            {
                if (series.agwi(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
                {
                    secondGroup.Add(series);
                }
                else
                {
                    remaining.Add(series);
                }
            }
        }

        if (secondGroup.Count > 0)
        {
            result.Add(secondGroup);
        }

        // Every series that matches neither reference goes into a single third group, however many
        // kinds it contains.
        if (remaining.Count > 0)
        {
            result.Add(remaining);
        }

        return result;
    }
}
