/*
 * Helpers for laying out pie labels. They sort label index lists by label sort key, group points
 * whose label bounds lie within a spacing tolerance, and measure how far a shape spills past an
 * area. They also find the bounds and sweep of a pie slice, and nudge a percent table when its
 * percentages do not sum to one. The members share no state; each works only on its arguments and
 * the series passed in.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Sorts indices[start..end] in place by each point's label SortKey, quicksort style. The item
    /// at start is the pivot, and each item that belongs before it is moved to the front of the
    /// range, which leaves the pivot at start + moved. For example, keys [3,1,4,2] become [2,1,3,4]
    /// with moved = 2, and the two sides are then sorted recursively.
    /// </summary>
    private static void PermuteRange(
      DataSeries2 series,
      ArrayList indices,
      int start,
      int end,
      bool ascending)
    {
        // This stops the recursion for ranges of zero or one item. It also returns without sorting
        // if end is not below Count. Items with keys equal to the pivot's stay after it.
        if (end >= indices.Count || start >= indices.Count || end <= start)
            return;

        LabelInfo pivot = series.GetPoints().GetPoint((int)indices[start]).GetLabel();
        int moved = 0;
        for (int index = start + 1; index <= end; index++)
        {
            LabelInfo current = series.GetPoints().GetPoint((int)indices[index]).GetLabel();
            bool before = ascending
                ? current.SortKey < pivot.SortKey
                : current.SortKey > pivot.SortKey;
            if (before)
            {
                // Inserting at start shifts the current item to index + 1, where it is removed.
                // The items between shift right by one, so index + 1 is still the next unvisited
                // item.
                indices.Insert(start, indices[index]);
                indices.RemoveAt(index + 1);
                ++moved;
            }
        }

        PermuteRange(series, indices, start, start + moved - 1, ascending);
        PermuteRange(series, indices, start + moved + 1, end, ascending);
    }

    /// <summary>
    /// Each rectangle is inflated by half the tolerance on every side, so gaps up to the tolerance
    /// count as touching. The test is true when an edge of one rectangle falls within the other's
    /// span on both axes.
    /// </summary>
    private static bool RectanglesWithinTolerance(
      RectangleF first,
      RectangleF second,
      float tolerance)
    {
        // A first rectangle with zero width or height never matches. The second rectangle is not
        // checked this way.
        if (first.Width == 0f || first.Height == 0f)
            return false;

        first.Inflate(tolerance / 2f, tolerance / 2f);
        second.Inflate(tolerance / 2f, tolerance / 2f);

        bool horizontal = (second.Left >= first.Left && second.Left <= first.Right)
            || (second.Right >= first.Left && second.Right <= first.Right);
        if (horizontal)
        {
            if ((second.Bottom >= first.Top && second.Bottom <= first.Bottom)
                || (second.Top >= first.Top && second.Top <= first.Bottom))
                return true;
        }

        // Repeating the test with the roles swapped catches a second rectangle that encloses the
        // first, whose edges lie outside the first's span.
        RectangleF swap = first;
        first = second;
        second = swap;

        horizontal = (second.Left >= first.Left && second.Left <= first.Right)
            || (second.Right >= first.Left && second.Right <= first.Right);
        if (!horizontal)
            return false;

        return (second.Bottom >= first.Top && second.Bottom <= first.Bottom)
            || (second.Top >= first.Top && second.Top <= first.Bottom);
    }

    private static ArrayList GroupRectangles(
      DataSeries2 series,
      Rectangle bounds)
    {
        return PieLabelLayout.ClusterOverlappingShapes(series, MathHelper.ToRectangleF(bounds));
    }

    /// <summary>
    /// For each point whose format kind is 0, this builds a sorted list of that point and the
    /// kind-0 points whose label bounds are within LineSpacingFactor of it. It then drops every
    /// group whose indices are all contained in another group.
    /// </summary>
    private static ArrayList ClusterOverlappingShapes(
      DataSeries2 series,
      RectangleF bounds)
    {
        float tolerance = PieLabelLayout.LineSpacingFactor;
        ValueList points = series.GetPoints();
        ArrayList groups = new ArrayList();

        for (int index = 0; index < points.Count; index++)
        {
            if ((int)points.GetItem(index).GetFormat().GetKind() != 0)
                continue;

            ArrayList group = new ArrayList();
            bool found = false;
            for (int other = 0; other < points.Count; other++)
            {
                if (index == other)
                    continue;
                if (!PieLabelLayout.RectanglesWithinTolerance(
                        points.GetPoint(index).GetLabel().Bounds,
                        points.GetPoint(other).GetLabel().Bounds,
                        tolerance))
                    continue;
                // Found is set before the kind check, so a point whose only near neighbours are of
                // another kind still forms a one-item group.
                found = true;
                if ((int)points.GetItem(other).GetFormat().GetKind() == 0)
                    group.Add((object)other);
            }

            if (found)
            {
                group.Add((object)index);
                group.Sort();
                groups.Add((object)group);
            }
        }

        for (int outer = 0; outer < groups.Count; outer++)
        {
            ArrayList outerGroup = (ArrayList)groups[outer];
            for (int inner = outer + 1; inner < groups.Count; inner++)
            {
                ArrayList innerGroup = (ArrayList)groups[inner];
                if (outerGroup.Count > innerGroup.Count)
                {
                    if (PieLabelLayout.ContainsAllItems(innerGroup, outerGroup))
                    {
                        // The removal shifts the later groups, so the inner index steps back and
                        // the outer group continues with the remaining groups.
                        groups.RemoveAt(inner);
                        --inner;
                    }
                }
                else if (PieLabelLayout.ContainsAllItems(outerGroup, innerGroup))
                {
                    // The outer group lies inside an equal or larger group, so it is removed.
                    // Stepping back and breaking restarts the scan for the group that moved into
                    // this index. Of two identical groups, the later one is kept.
                    groups.RemoveAt(outer);
                    --outer;
                    break;
                }
            }
        }

        return groups;
    }

    /// <summary>
    /// Contains compares boxed ints by value. An empty items list returns true.
    /// </summary>
    private static bool ContainsAllItems(
      ArrayList items,
      ArrayList container)
    {
        for (int index = 0; index < items.Count; index++)
        {
            if (!container.Contains(items[index]))
                return false;
        }
        return true;
    }

    private static void GetMinimumGapFromRect(
      Rectangle area,
      RectangleF shape,
      ref float gap)
    {
        PieLabelLayout.GetMinimumGap(MathHelper.ToRectangleF(area), shape, ref gap);
    }

    /// <summary>
    /// Raises gap to the largest distance that shape extends past any side of area, and never
    /// lowers it. For example, with area X 0..100, shape X -5..103 and gap 0, gap becomes 5.
    /// </summary>
    private static void GetMinimumGap(
      RectangleF area,
      RectangleF shape,
      ref float gap)
    {
        if (shape.Left < area.Left)
        {
            float left = area.Left - shape.Left;
            if (left > gap)
                gap = left;
        }
        if (shape.Top < area.Top)
        {
            float top = area.Top - shape.Top;
            if (top > gap)
                gap = top;
        }
        if (shape.Right > area.Right)
        {
            float right = shape.Right - area.Right;
            if (right > gap)
                gap = right;
        }
        if (shape.Bottom > area.Bottom)
        {
            float bottom = shape.Bottom - area.Bottom;
            if (bottom > gap)
                gap = bottom;
        }
    }

    /// <summary>
    /// Converts a value's share of total to degrees, so 25 of 100 gives 90. The sign of value is
    /// dropped, and a zero total gives 0 instead of dividing by zero.
    /// </summary>
    private static double ArcSweepDegrees(double value, double total)
    {
        if (total == 0.0)
            return 0.0;
        return Math.Abs(value) / total * 360.0;
    }

    internal static RectangleF GetPieBoundsFromRect(
      Rectangle bounds,
      double startAngle,
      double sweepAngle)
    {
        RectangleF rectangleF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return PieLabelLayout.GetPieBounds(rectangleF, startAngle, sweepAngle);
    }

    /// <summary>
    /// Widening the pie path with a 1-unit pen makes the returned bounds include the outline's
    /// stroke, not only the geometric slice.
    /// </summary>
    internal static RectangleF GetPieBounds(
      RectangleF bounds,
      double startAngle,
      double sweepAngle)
    {
        GraphicsPath gp = new GraphicsPath();
        gp.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
        gp.Widen(new Pen(Color.Black, 1f));
        return PathConverter.GetBounds(gp);
    }

    /// <summary>
    /// Works only when lastRow is the table's final row; otherwise the table is returned unchanged.
    /// Column 1 holds percent text, column 2 holds the values, and column 0 is the entry that gets
    /// nudged.
    /// </summary>
    internal static string[,] AdjustPercentTable(int lastRow, string[,] table, int decimals)
    {
        int rows = table.GetLength(0);
        if (lastRow + 1 != rows)
            return table;

        double total = 0.0;
        double maximum = Convert.ToDouble(table[lastRow, 2]);
        double minimum = Convert.ToDouble(table[lastRow, 2]);
        double step = 0.0;
        // With decimals 1 the step is 0.005, and with 3 it is 0.0005. With 0 or 2 it stays 0, so
        // the nudged entries keep their value.
        if (decimals == 1)
            step = 5.0 * Math.Pow(10.0, (double)(-decimals - 2));
        else if (decimals > 2)
            step = 5.0 * Math.Pow(10.0, (double)(-decimals - 1));

        for (int index = 0; index < rows; index++)
        {
            // The last character is dropped before parsing, so "25%" adds 0.25 to total.
            total += Convert.ToDouble(table[index, 1].Substring(0, table[index, 1].Length - 1)) / 100.0;
            double value = Convert.ToDouble(table[index, 2]);
            if (value > maximum && value >= 0.0)
                maximum = value;
            if (value < minimum && value >= 0.0)
                minimum = value;
        }

        // When the fractions sum to more than one, the row holding the smallest non-negative value
        // is lowered by step. When they sum to less, the row holding the largest is raised.
        if (total > 1.0)
        {
            for (int index = 0; index < rows; index++)
            {
                if (Convert.ToDouble(table[index, 2]) != minimum)
                    continue;
                minimum = Convert.ToDouble(table[index, 0]);
                table[index, 0] = (minimum - step).ToString();
            }
        }
        else if (total < 1.0)
        {
            for (int index = 0; index < rows; index++)
            {
                if (Convert.ToDouble(table[index, 2]) != maximum)
                    continue;
                maximum = Convert.ToDouble(table[index, 0]);
                table[index, 0] = (maximum + step).ToString();
            }
        }

        return table;
    }
}
