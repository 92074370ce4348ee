/*
 * Static helpers for a pie chart renderer, sharing no state except the defaultGap value that
 * FindClusters reads. SortRange orders data-point indices by each point's renderer position.
 * FindClusters uses RectanglesTouch and ContainsAll to group points whose renderer bounds lie
 * within that gap of each other. MeasureGap records how far an item sticks out of an area, and
 * ComputeSweepAngle and GetArcBounds turn values into pie angles and outlined slice bounds.
 * RoundGridValues adjusts one grid cell when the percentage column does not sum to exactly 100.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Xml.Serialization;


internal partial struct PieChartRenderer
{
    /// <summary>
    /// Sorts indices[first..last] in place, quicksort style, keyed on renderer.position of the data
    /// point each index names. Calls whose range is empty, a single item or past the list end
    /// return at once.
    /// </summary>
    private static void SortRange(Series2 series, ArrayList indices, int first, int last, bool ascending)
    {
        if (last >= indices.Count || first >= indices.Count || last <= first)
        {
            return;
        }

        // The first entry is the pivot; every entry that sorts before it is moved in front, so the
        // pivot ends at first + moved.
        DocumentRenderer pivot = series.GetDataPoints().GetDataPoint((int)indices[first]).GetRenderer();
        int moved = 0;
        for (int index = first + 1; index <= last; index++)
        {
            DocumentRenderer current = series.GetDataPoints().GetDataPoint((int)indices[index]).GetRenderer();

            bool before = ascending ? current.position < pivot.position : current.position > pivot.position;
            if (before)
            {
                // Inserting at first shifts the current entry to index + 1, so that slot is the
                // one removed, and the loop's next index is still the next unvisited entry.
                indices.Insert(first, indices[index]);
                indices.RemoveAt(index + 1);
                moved++;
            }
        }

        // Entries moved in front sit in reverse order of discovery, so both sides of the pivot are
        // sorted again; entries equal to the pivot stay on its right.
        SortRange(series, indices, first, first + moved - 1, ascending);
        SortRange(series, indices, first + moved + 1, last, ascending);
    }

    private static bool RectanglesTouch(RectangleF first, RectangleF second, float gap)
    {
        first = new RectangleF(first.X, first.Y, first.Width, first.Height);
        second = new RectangleF(second.X, second.Y, second.Width, second.Height);

        // Only the first rectangle is checked for zero size; an empty second rectangle can still
        // count as touching.
        if (first.Width == 0f)
        {
            return false;
        }

        if (first.Height == 0f)
        {
            return false;
        }
        // Each side grows by half the gap, so two rectangles count as touching when they are at
        // most gap apart; with gap 4, right edge 10 and left edge 14 both become 12.
        first.Inflate(gap / 2f, gap / 2f);
        second.Inflate(gap / 2f, gap / 2f);

        // Touching here means an edge of second lies inside first's horizontal span and an edge
        // inside its vertical span; comparisons are inclusive, so shared edges count.
        if (((second.Left >= first.Left && second.Left <= first.Right) || (second.Right >= first.Left && second.Right <= first.Right))
            && ((second.Bottom >= first.Top && second.Bottom <= first.Bottom) || (second.Top >= first.Top && second.Top <= first.Bottom)))
        {
            return true;
        }

        // Repeating the test with the roles swapped catches the case where second fully encloses
        // first.
        RectangleF swap = first;
        first = second;
        second = swap;

        return ((second.Left >= first.Left && second.Left <= first.Right) || (second.Right >= first.Left && second.Right <= first.Right))
            && ((second.Bottom >= first.Top && second.Bottom <= first.Bottom) || (second.Top >= first.Top && second.Top <= first.Bottom));
    }

    private static ArrayList FindClusters(Series2 series, Rectangle area)
    {
        return FindClusters(series, MathHelper.ToRectangleF(area));
    }

    /// <summary>
    /// Builds, for each point whose mode state is 0, a sorted list of its own index plus the
    /// state-0 points whose bounds touch it, then drops lists contained in other lists.
    /// </summary>
    private static ArrayList FindClusters(Series2 series, RectangleF area)
    {
        float gap = defaultGap;
        DataPointList points = series.GetDataPoints();
        ArrayList clusters = new ArrayList();
        for (int i = 0; i < points.Count; i++)
        {
            if ((int)points.GetPointAt(i).GetMode().GetState() != 0)
                continue;
            ArrayList cluster = new ArrayList();
            bool found = false;
            for (int j = 0; j < points.Count; j++)
            {
                if (i == j)
                    continue;
                if (!RectanglesTouch(points.GetDataPoint(i).GetRenderer().bounds, points.GetDataPoint(j).GetRenderer().bounds, gap))
                    continue;
                // A touching point of another state still makes the cluster count, though it is
                // not added, so a cluster can hold only i.
                found = true;
                if ((int)points.GetPointAt(j).GetMode().GetState() != 0)
                    continue;
                cluster.Add(j);
            }

            if (!found)
                continue;
            cluster.Add(i);
            cluster.Sort();
            clusters.Add(cluster);
        }
        // Removes any cluster that is a subset of another; of two equal clusters the earlier one
        // is removed.
        for (int i = 0; i < clusters.Count; i++)
        {
            ArrayList current = (ArrayList)clusters[i];
            for (int j = i + 1; j < clusters.Count; j++)
            {
                ArrayList other = (ArrayList)clusters[j];
                if (current.Count > other.Count)
                {
                    if (ContainsAll(other, current))
                    {
                        clusters.RemoveAt(j);
                        j--;
                    }
                }
                else if (ContainsAll(current, other))
                {
                    // Stepping i back and breaking makes the outer loop revisit the cluster that
                    // has shifted into slot i.
                    clusters.RemoveAt(i);
                    i--;
                    break;
                }
            }
        }

        return clusters;
    }

    /// <summary>
    /// Subset test through ArrayList.Contains, which compares the boxed ints by value; an empty
    /// items list always passes.
    /// </summary>
    private static bool ContainsAll(ArrayList items, ArrayList container)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (!container.Contains(items[i]))
            {
                return false;
            }
        }

        return true;
    }

    private static void MeasureGap(Rectangle bounds, RectangleF item, ref float gap)
    {
        MeasureGap(MathHelper.ToRectangleF(bounds), item, ref gap);
    }

    /// <summary>
    /// Raises gap to the largest distance item extends past any side of bounds and never lowers it.
    /// With bounds 0..100, item left -5 and right 103 and gap 2, gap becomes 5.
    /// </summary>
    private static void MeasureGap(RectangleF bounds, RectangleF item, ref float gap)
    {
        if (item.Left < bounds.Left)
        {
            float num = bounds.Left - item.Left;
            if (num > gap)
            {
                gap = num;
            }
        }

        if (item.Top < bounds.Top)
        {
            float num = bounds.Top - item.Top;
            if (num > gap)
            {
                gap = num;
            }
        }

        if (item.Right > bounds.Right)
        {
            float num = item.Right - bounds.Right;
            if (num > gap)
            {
                gap = num;
            }
        }

        if (item.Bottom > bounds.Bottom)
        {
            float num = item.Bottom - bounds.Bottom;
            if (num > gap)
            {
                gap = num;
            }
        }
    }

    /// <summary>
    /// A zero total returns 0 instead of dividing by zero; the value's sign is dropped, but the
    /// total's is not.
    /// </summary>
    private static double ComputeSweepAngle(double value, double total)
    {
        if (total == 0.0)
        {
            return 0.0;
        }

        // For example, value 25 of total 100 gives 25 / 100 * 360 = 90 degrees.
        return Math.Abs(value) / total * 360.0;
    }

    internal static RectangleF GetArcBounds(Rectangle bounds, double startAngle, double sweepAngle)
    {
        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return GetArcBounds(rect, startAngle, sweepAngle);
    }

    /// <summary>
    /// Angles are in degrees as GDI+ AddPie takes them, measured clockwise from the x-axis.
    /// </summary>
    internal static RectangleF GetArcBounds(RectangleF bounds, double startAngle, double sweepAngle)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
        // Widening with a 1-pixel pen makes the measured bounds include the outline stroke, not
        // just the geometric slice.
        graphicsPath.Widen(new Pen(Color.Black, 1f));
        return PathBounds.GetBounds(graphicsPath);
    }

    /// <summary>
    /// Works only when rowIndex is the last row; any other row returns the array untouched. The
    /// array is changed in place and also returned.
    /// </summary>
    internal static string[,] RoundGridValues(int rowIndex, string[,] values, int precision)
    {
        if (rowIndex + 1 != values.GetLength(0))
        {
            return values;
        }

        double total = 0.0;
        double largest = Convert.ToDouble(values[rowIndex, 2]);
        double smallest = Convert.ToDouble(values[rowIndex, 2]);
        double step = 0.0;
        // Precision 1 gives step 5 * 10^-3 = 0.005, precision 3 gives 5 * 10^-4, and precision 2
        // or below 1 leaves step at 0, so no value moves.
        if (precision == 1)
        {
            step = 5.0 * Math.Pow(10.0, -precision - 2);
        }
        else if (precision > 2)
        {
            step = 5.0 * Math.Pow(10.0, -precision - 1);
        }

        for (int i = 0; i < values.GetLength(0); i++)
        {
            // Column 1 is read as a percentage followed by one trailing character, which is cut
            // off; that percentage divided by 100 is added to total, so a full set sums to 1.
            total += Convert.ToDouble(values[i, 1].Substring(0, values[i, 1].Length - 1)) / 100.0;
            double value = Convert.ToDouble(values[i, 2]);
            // largest and smallest only move toward non-negative values, so both start at the
            // last row's column 2.
            if (value > largest && value >= 0.0)
            {
                largest = value;
            }

            if (value < smallest && value >= 0.0)
            {
                smallest = value;
            }
        }

        // A total of exactly 1.0 changes nothing. Above it, the column 0 cell of a row whose
        // column 2 equals smallest is parsed, lowered by step and written back as a string.
        if (total > 1.0)
        {
            for (int i = 0; i < values.GetLength(0); i++)
            {
                if (Convert.ToDouble(values[i, 2]) == smallest)
                {
                    smallest = Convert.ToDouble(values[i, 0]);
                    values[i, 0] = (smallest - step).ToString();
                }
            }
        }
        else if (total < 1.0)
        {
            // Below 1.0, the column 0 cell of a row whose column 2 equals largest is raised by
            // step instead.
            for (int i = 0; i < values.GetLength(0); i++)
            {
                if (Convert.ToDouble(values[i, 2]) == largest)
                {
                    largest = Convert.ToDouble(values[i, 0]);
                    values[i, 0] = (largest + step).ToString();
                }
            }
        }

        return values;
    }
}
