/*
 * Lays out and draws percentage-stacked area series for a chart. BuildSeries turns each category
 * of the target series, and of the area series stacked just before it, into a pixel point. Each
 * stacked sum is scaled against the absolute total of all area series in the axis group, and the
 * point columns go to RenderTreeLinks. InsertPointSorted keeps each column ordered by X. GetBounds
 * measures a polygon for its brush. DrawSeries clips to the plot, queues data labels, fills each
 * unbroken run of points down to the baseline, adds drop lines and then hands back the saved
 * graphics state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BranchRenderer
{
    /// <summary>
    /// Returns the label list filled by RenderTreeLinks, which is empty when the axis group holds
    /// no area series. bounds is the plot rectangle in pixels, and baseline is where missing points
    /// of the lowest column sit.
    /// </summary>
    private static ArrayList BuildSeries(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle bounds, float baseline, LegendPosition axisGroup)
    {
        ArrayList labels = new ArrayList();
        TokenKind kind = TokenKind.Area;
        SeriesCollection collection = chart.ahcs();
        // The first area series of the group supplies only the drop-line settings. When it is null
        // there is nothing to stack, so the empty list returns at once.
        ChartModel3 first = chart.ahcs().aryl(axisGroup, kind);
        if (first == null)
        {
            return labels;
        }

        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        ArrayList categories;
        // Only Secondary selects the secondary pair of axes and its own category source; every
        // other value uses the primary ones.
        if (axisGroup != LegendPosition.Secondary)
        {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
            categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().arym(), chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
            categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
        }

        // Pixel of value zero, at max/(max-min) of the height from the top, or from the bottom
        // when the axis flag is set. With min 0, max 100, Y 10 and height 200, the unflagged case
        // gives 10 + 1 × 200 = 210, the bottom edge.
        float zeroLine;
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool showDropLines = first.__n9400f1b21cb527d7fa3d3eab();
        AxisLabelOptions dropLineOptions = first.__nef2d127de37b942baad06145();
        int categoryCount = categories.Count;
        AxisScale2 baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
        int axisMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int axisMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // Slots are base-unit steps from the axis min to max. When either flag is set every
        // category gets its own slot, so one is added (ticks 0 to 4 give 5 slots, not 4).
        // Otherwise the count is raised to at least 1 so slotWidth never divides by zero.
        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = ChartRenderer4.GetDateDifference(baseUnit, axisMax, axisMin, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = ChartRenderer4.GetDateDifference(baseUnit, axisMax, axisMin, chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList columns = new ArrayList();
        IList allSeries = collection.aryl(axisGroup, new TokenKind[] { kind });
        // stack holds at most two series: the area series just before the target in collection
        // order, then the target itself. Building both lets the target's lower edge follow the
        // series beneath it.
        ArrayList stack = new ArrayList();
        int seriesIndex = collection.aryl(series, axisGroup, new TokenKind[] { kind });
        ChartModel3 previous = null;
        if (seriesIndex > 0)
        {
            previous = collection.aryl(seriesIndex - 1, axisGroup, new TokenKind[] { kind });
        }
        if (previous != null)
        {
            stack.Add(previous);
        }
        stack.Add(series);

        for (int column = 0; column < stack.Count; column++)
        {
            ChartModel3 current = (ChartModel3)stack[column];
            // precedingCount is the current series' position among the group's area series, so the
            // first precedingCount entries of allSeries are the ones stacked under it.
            int precedingCount = collection.aryl(current, axisGroup, new TokenKind[] { kind });
            int seriesNumber = current.mwj();
            ArrayList points = new ArrayList();

            for (int category = 0; category < categoryCount; category++)
            {
                DataPoint3 dataPoint = collection.aryl(seriesNumber).mvy().oxl(category);
                // Categories are parsed as integer ticks and truncated to the base unit before
                // becoming a slot index, so a non-numeric category throws FormatException.
                int tick = int.Parse(categories[category].ToString());
                tick = ChartRenderer4.TruncateDatePart(baseUnit, tick, chart.__n7a61b53701befdae0eeeffae());
                int slot = ChartRenderer4.GetDateDifference(baseUnit, tick, axisMin, chart.__n7a61b53701befdae0eeeffae());
                float offset = (float)(slotWidth * slot);
                ChartRenderer4.GetDateDifference(baseUnit, ChartRenderer4.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), tick, chart.__n7a61b53701befdae0eeeffae()), tick, chart.__n7a61b53701befdae0eeeffae());
                // Under the same flags as the extra slot, the point is centred in its slot instead
                // of sitting on the slot's left edge.
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x;
                // The category axis flag mirrors x, measuring the offset from the right edge.
                if (!categoryAxis.__n44cb730c420480a0477b505a())
                {
                    x = bounds.X + offset;
                }
                else
                {
                    x = bounds.X + bounds.Width - offset;
                }

                // A missing or flagged point borrows the point at the same position in the nearest
                // earlier column, with the index mirrored on a reversed axis. In the first column
                // it stays on the baseline, so every column still gets one point per category.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    PointF basePoint = new PointF(x, baseline);
                    int lowerIndex = categoryAxis.__n44cb730c420480a0477b505a() ? categoryCount - 1 - category : category;
                    int back = column;
                    while (back > 0)
                    {
                        if (((ArrayList)columns[back - 1])[lowerIndex] != null)
                        {
                            basePoint = (PointF)((ArrayList)columns[back - 1])[lowerIndex];
                            break;
                        }
                        back--;
                    }
                    if (column == 0)
                    {
                        basePoint = new PointF(x, baseline);
                    }
                    InsertPointSorted(basePoint, points);
                    continue;
                }

                // With values 30, 20 and 50 in three area series and the current one second,
                // stacked = 20 + 30 = 50 and total = 100, so y spans 50% of the axis. On a 0 to
                // 100 axis 200 px high, that is 100 px.
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;
                for (int index = 0; index < precedingCount; index++)
                {
                    DataPoint3 below = ((ChartModel3)allSeries[index]).mvy().oxl(category);
                    if (below != null)
                    {
                        stacked += below.__n8527a891e224136950ff32ca();
                    }
                }
                for (int index = 0; index < allSeries.Count; index++)
                {
                    DataPoint3 other = ((ChartModel3)allSeries[index]).mvy().oxl(category);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                float y = 0f;
                // A zero total leaves y at 0, putting the point on the zero line instead of
                // dividing by zero.
                if (total != 0d)
                {
                    y = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                }

                // Non-positive sums are drawn below zero and positive sums above it; the value
                // axis flag swaps the two directions.
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine - y;
                    }
                    else
                    {
                        y = zeroLine + y;
                    }
                }
                else
                {
                    if (stacked <= 0d)
                    {
                        y = zeroLine + y;
                    }
                    else
                    {
                        y = zeroLine - y;
                    }
                }

                PointF point = new PointF(x, y);
                InsertPointSorted(point, points);
                // Error bars are worked out only for the target series; the series stacked under
                // it contributes geometry only.
                if (!current.Equals((object)series))
                {
                    continue;
                }

                BarSeries errorBars = series.mvs();
                if (errorBars == null)
                {
                    continue;
                }

                double plus = 0d;
                double minus = 0d;
                // Custom reads a per-category amount from two lists, where an index past a list's
                // end means 0. FixedValue uses one amount both ways. Percentage takes that amount
                // as a percent of |value|, so 10 of 40 gives 4. Any other mode leaves both amounts
                // at 0.
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelMode.Custom:
                        plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > category
                            ? errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[category])
                            : 0d;
                        minus = errorBars.__nef2d127de37b942baad06145().Count > category
                            ? errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[category])
                            : 0d;
                        break;
                    case LabelMode.FixedValue:
                        plus = errorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // Error amounts are rescaled into the same percent-of-total units as y and then
                // into pixels, before going to errorBars.ayli with the point.
                minus = total != 0d ? minus * 100d / total : 0d;
                plus = total != 0d ? plus * 100d / total : 0d;
                float plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                float minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                errorBars.ayli(point, plusHeight, minusHeight);
            }

            columns.Add(points);
        }

        // columns lines up with stack: entry 0 holds the lower series' points when there is one.
        RenderTreeLinks(context, stack, columns, baseline, showDropLines, dropLineOptions, labels, categoryAxis, bounds);
        return labels;
    }

    /// <summary>
    /// Keeps points in ascending X. The new point goes before the first non-null entry with a
    /// larger X, so an equal X lands after the existing point. When no larger X exists, the point
    /// is appended.
    /// </summary>
    private static void InsertPointSorted(PointF point, IList points)
    {
        if (points.Count == 0)
        {
            points.Add(point);
            return;
        }

        int index = 0;
        for (; index < points.Count; index++)
        {
            if (points[index] == null)
            {
                continue;
            }
            PointF current = (PointF)points[index];
            if (point.X < current.X)
            {
                points.Insert(index, point);
                break;
            }
        }

        if (index == points.Count)
        {
            points.Add(point);
        }
    }

    /// <summary>
    /// Axis-aligned bounding box of the points. An empty array yields a zero-size rectangle at the
    /// origin, and a single point yields a zero-size rectangle at that point.
    /// </summary>
    internal static RectangleF GetBounds(PointF[] points)
    {
        float left = 0f;
        float right = 0f;
        float top = 0f;
        float bottom = 0f;
        if (points.Length > 0)
        {
            left = points[0].X;
            right = points[0].X;
            top = points[0].Y;
            bottom = points[0].Y;
        }

        for (int index = 1; index < points.Length; index++)
        {
            PointF point = points[index];
            if (point.X < left)
            {
                left = point.X;
            }
            if (point.X > right)
            {
                right = point.X;
            }
            if (point.Y < top)
            {
                top = point.Y;
            }
            if (point.Y > bottom)
            {
                bottom = point.Y;
            }
        }

        return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Does nothing for fewer than two points. gaps lists point indices that break the area and get
    /// no label. Each entry added to labels is an object array of series number, point index, label
    /// position and axis.
    /// </summary>
    private static void DrawSeries(RenderContext2 context, ChartModel3 series, IList points, ArrayList gaps, float baseline, bool dropLines, AxisLabelOptions dropLineOptions, ArrayList labels, ChartSeries2 axis, Rectangle bounds, int seriesIndex)
    {
        if (points.Count < 2)
        {
            return;
        }

        // The clip starts one pixel below the plot top and reaches two pixels past its right edge.
        // The GraphicsState taken before clipping is passed back to the context at the end.
        Rectangle clip = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width + 2, bounds.Height);
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(clip);

        // With the series flag set, one label goes at the middle: the centre point for an odd
        // count, otherwise the mean of the two central points (1 and 2 of 4). Either way it is
        // moved halfway toward the baseline and queued only if label entry 0 is non-null.
        if (series.mwy())
        {
            PointF labelPoint = PointF.Empty;
            if (points.Count % 2 != 0)
            {
                PointF middle = (PointF)points[points.Count / 2];
                labelPoint = new PointF(middle.X, (middle.Y + baseline) / 2f);
            }
            else
            {
                PointF right = (PointF)points[points.Count / 2];
                PointF left = (PointF)points[points.Count / 2 - 1];
                labelPoint.X = (right.X + left.X) / 2f;
                labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
            }

            if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
            {
                labels.Add(new object[] { series.mwj(), 0, labelPoint, axis });
            }
        }
        else
        {
            // Otherwise each point with a non-null label entry that is not a gap gets a label
            // halfway between it and the baseline.
            for (int index = 0; index < points.Count; index++)
            {
                PointF point = (PointF)points[index];
                if (ContainsValue(index, gaps))
                {
                    continue;
                }
                if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index) == null)
                {
                    continue;
                }
                labels.Add(new object[] { series.mwj(), index, new PointF(point.X, (point.Y + baseline) / 2f), axis });
            }
        }

        // Gap indices split the points into runs and are themselves left out; the last index
        // always closes the current run. A run of two or more tops becomes a polygon of the tops
        // followed by their baseline feet in reverse, so p0, p1, p2 give p0, p1, p2, (p2.X, base),
        // (p1.X, base), (p0.X, base).
        ArrayList run = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            PointF point = (PointF)points[index];
            if (!ContainsValue(index, gaps) && index != points.Count - 1)
            {
                run.Add(point);
                continue;
            }

            if (!ContainsValue(index, gaps) && index == points.Count - 1)
            {
                run.Add(point);
            }

            if (run.Count > 1)
            {
                PointF[] polygon = new PointF[2 * run.Count];
                for (int position = 0; position < run.Count; position++)
                {
                    PointF top = (PointF)run[position];
                    polygon[position] = top;
                    polygon[polygon.Length - 1 - position] = new PointF(top.X, baseline);
                }

                // The brush is fitted to the polygon's bounds and disposed when the using block
                // ends.
                RectangleF area = GetBounds(polygon);
                using (Brush brush = BrushFactory.uoh(series.mvv(), area))
                {
                    context.__n6b86b273ff34fce19d6b804e(brush, polygon);
                    context.__n4b227777d4dd1fc61c6f884f(LineRenderer.CreatePen(series.mvu()), polygon);
                }

                // After the outline, a vertical line is drawn from the run's first top down to the
                // baseline.
                PointF start = polygon[0];
                LineRenderer.DrawLine(context, start.X, start.Y, start.X, baseline, series.mvu());
            }

            run = new ArrayList();
        }

        // Drop lines go only to interior points that are not gaps; the first and last points never
        // get one.
        if (dropLines)
        {
            for (int index = 1; index < points.Count - 1; index++)
            {
                PointF point = (PointF)points[index];
                if (!ContainsValue(index, gaps))
                {
                    LineRenderer.DrawLine(context, point.X, point.Y, point.X, baseline, dropLineOptions);
                }
            }
        }

        series.__n44cb730c420480a0477b505a();
        // Hands back the state saved before the clip was set.
        context.__n5feceb66ffc86f38d952786c(state);
    }
}
