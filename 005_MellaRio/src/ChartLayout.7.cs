/*
 * Lays out the bars of one column-kind series inside a plot rectangle, and separately places
 * points into an X-ordered list. CreateLayout picks the axes from the series' position and splits
 * the width into category slots. It sizes each bar from the overlap and gap percentages and stacks
 * its value on same-signed values of earlier same-kind series. It then draws error bars and the
 * bar, and returns one row per kept bar. Clipping state is carried across points through
 * ClipBarsToBounds. InsertPoint keeps an ArrayList ordered by X, skipping null entries, by
 * recursively halving an index range.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Inserts point into points so X order holds within the inclusive range start..end, treating
    /// null entries as gaps; ties go after existing points of equal X. Example: [1, null, 5, 9]
    /// with X 6 over 0..3 gives middle 1; upper skips the null to 2; 6 &gt;= 5 and end-upper is 1,
    /// so 6 goes in at 3, giving [1, null, 5, 6, 9].
    /// </summary>
    private static void InsertPoint(PointF point, int start, int end, ArrayList points)
    {
        switch (end - start)
        {
            case 0:
            {
                // A null single slot carries no X, so the point goes right after it.
                if (points[start] == null)
                {
                    // Both branches put the point just after end; Add covers end being the last
                    // index.
                    if (end != points.Count - 1)
                    {
                        points.Insert(end + 1, point);
                    }
                    else
                    {
                        points.Add(point);
                    }
                    return;
                }
                PointF first = (PointF)points[start];
                // Only a strictly smaller X goes before; an equal X falls through to after,
                // keeping earlier equal points first.
                if (point.X < first.X)
                {
                    points.Insert(start, point);
                    return;
                }
                if (end != points.Count - 1)
                {
                    points.Insert(end + 1, point);
                }
                else
                {
                    points.Add(point);
                }
                return;
            }
            case 1:
            {
                // A null at either end shrinks the two-slot case to the one-slot case.
                if (points[start] == null)
                {
                    InsertPoint(point, start + 1, end, points);
                    return;
                }
                if (points[end] == null)
                {
                    InsertPoint(point, start, end - 1, points);
                    return;
                }
                PointF left = (PointF)points[start];
                PointF right = (PointF)points[end];
                // A point between the two, including one with X equal to left, is inserted at end,
                // i.e. between them.
                if (point.X >= right.X)
                {
                    if (end != points.Count - 1)
                    {
                        points.Insert(end + 1, point);
                    }
                    else
                    {
                        points.Add(point);
                    }
                    return;
                }
                if (point.X < left.X)
                {
                    points.Insert(start, point);
                }
                else
                {
                    points.Insert(end, point);
                }
                return;
            }
        }

        // Null ends are skipped so lowest and highest hold real points; if the range collapses to
        // one slot, the one-slot case decides.
        while (points[start] == null)
        {
            start++;
            if (start == end)
            {
                InsertPoint(point, start, end, points);
                return;
            }
        }
        while (points[end] == null)
        {
            end--;
            if (start == end)
            {
                InsertPoint(point, start, end, points);
                return;
            }
        }

        PointF lowest = (PointF)points[start];
        PointF highest = (PointF)points[end];
        // Outside the known bounds the point goes straight to an end of the range, with no further
        // halving.
        if (point.X >= highest.X)
        {
            if (end != points.Count - 1)
            {
                points.Insert(end + 1, point);
            }
            else
            {
                points.Add(point);
            }
            return;
        }
        if (point.X < lowest.X)
        {
            points.Insert(start, point);
            return;
        }

        // upper walks right from the middle to the first non-null slot, stopping at end at the
        // latest because points[end] is non-null here.
        int middle = (end + start) / 2;
        int upper = middle;
        while (points[upper] == null)
        {
            upper++;
        }
        if (upper < end)
        {
            PointF upperPoint = (PointF)points[upper];
            // At or after the upper point, only the part right of it is searched; end is excluded
            // since point.X is already below highest.
            if (point.X >= upperPoint.X)
            {
                if (end - upper != 1)
                {
                    InsertPoint(point, upper + 1, end - 1, points);
                }
                else
                {
                    points.Insert(end, point);
                }
                return;
            }
        }

        // lower walks left to a non-null slot, stopping at start at the latest.
        int lower = middle;
        while (points[lower] == null)
        {
            lower--;
        }
        if (lower > start)
        {
            PointF lowerPoint = (PointF)points[lower];
            if (point.X < lowerPoint.X)
            {
                if (middle - start != 1)
                {
                    InsertPoint(point, start + 1, lower - 1, points);
                }
                else
                {
                    points.Insert(lower, point);
                }
                return;
            }
            // Here point.X is at least lowerPoint.X and below upperPoint.X or highest, so it goes
            // right after lower, ahead of any nulls.
            points.Insert(lower + 1, point);
            return;
        }
        // With lower back at start, point lies between lowest and upper, so it goes directly
        // before upper.
        if (lower == start)
        {
            points.Insert(upper, point);
        }
    }

    /// <summary>
    /// Returns one object[5] row per kept bar: series id, point index, the unclipped bar rectangle,
    /// the category axis and whether the bar sits above the baseline. Bars are drawn as a side
    /// effect inside the loop.
    /// </summary>
    internal static ArrayList CreateLayout(RenderContext2 context, DataSeries series, Rectangle bounds, int categoryCount)
    {
        ChartModel model = series.agxe();
        TokenKind kind = TokenKind.Column;
        SeriesCollection2 collection = model.alfb();
        LegendPosition position = series.agxv();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        // Any position other than Primary uses the second pair of axes and counts same-kind series
        // at Secondary; groupCount is how many bars share a slot.
        if (position != LegendPosition.Primary)
        {
            categoryAxis = model.alex();
            valueAxis = model.alfe();
            groupCount = collection.owp(LegendPosition.Secondary, kind);
        }
        else
        {
            categoryAxis = model.__n3fdba35f04dc8c462986c992();
            valueAxis = model.alfd();
            groupCount = collection.owp(LegendPosition.Primary, kind);
        }

        // With vertical labels on the category axis, layout goes to BuildLabelRows and none of the
        // bar geometry below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Vertical)
        {
            return BuildLabelRows(context, series, bounds);
        }

        // valueRange converts data to pixels: a value v spans v / valueRange * bounds.Height.
        float valueRange = (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
        float baseline;
        // The baseline is that many pixels up from the bottom or down from the top, chosen by this
        // value-axis flag; the same flag later decides which way bars grow.
        if (valueAxis.__n73475cb40a568e8da8a045ce())
        {
            baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / valueRange * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / valueRange * bounds.Height;
        }

        // Overlap and gap arrive as percentages, e.g. 150 becomes 1.5 bar widths.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        int categories = categoryCount;
        if (categoryAxis.arum)
        {
            categories = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = categories;
        }
        else
        {
            // Here there is one slot fewer than categories, never below 1, and bars are later
            // shifted half a slot left so they centre on slot edges.
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float offset = 0f;
        IList sameKindSeries = collection.own(position, new TokenKind[] { kind });
        int seriesIndex = collection.own(series, position, new TokenKind[] { kind });
        // A series not found among the same-kind series yields an empty list.
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesId = series.agxx();
        DataPointCollection points = series.agxm();
        ArrayList clipState = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.GetPoint(index);
            // All groups' bars plus one gap fill a slot. Example: slotWidth 100, groupCount 2,
            // overlap 0, gapWidth 1.5 gives barWidth 100 / 3.5 ≈ 28.57 and gap ≈ 42.86; series 1
            // then starts 21.43 + 28.57 = 50 into its slot.
            float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            offset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * index + gap / 2f + offset;
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a())
            {
                left -= (float)(slotWidth / 2d);
            }
            // When the category-axis flag is set, left is mirrored across the plot so categories
            // run from the right.
            if (!categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                left = bounds.X + left;
            }
            else
            {
                left = bounds.X + bounds.Width - left - barWidth;
            }

            ArrayList clipItems = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                // For stacking, a non-negative value adds the positive values of earlier same-kind
                // series at this index, and a negative one adds their non-positive values, so the
                // two stacks grow apart. Missing points add nothing.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 stacked = ((DataSeries)sameKindSeries[i]).agxm().GetPoint(index);
                        if (stacked != null)
                        {
                            double stackedValue = stacked.__n8527a891e224136950ff32ca();
                            if (stackedValue > 0d)
                            {
                                total += stackedValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 stacked = ((DataSeries)sameKindSeries[i]).agxm().GetPoint(index);
                        if (stacked != null)
                        {
                            double stackedValue = stacked.__n8527a891e224136950ff32ca();
                            if (stackedValue <= 0d)
                            {
                                total += stackedValue;
                            }
                        }
                    }
                }

                // height is this bar alone; top is the far edge of the whole stack up to this
                // series, both in pixels.
                float height = (float)Math.Abs(value) / valueRange * bounds.Height;
                float top = (float)Math.Abs(total) / valueRange * bounds.Height;
                bool empty = false;
                if (height == 0f)
                {
                    empty = true;
                }

                SeriesErrorBars errorBars = series.agxg();
                // Error bars hang from the bar's horizontal centre, moved from the baseline by
                // top, with direction set by the axis flag and the value's sign.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.None)
                {
                    PointF anchor = new PointF(left + barWidth / 2f, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            // In custom mode, a list with no entry at index gives 0 for that side.
                            plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                                ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                                : 0d;
                            minus = errorBars.__nef2d127de37b942baad06145().Count > index
                                ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[index])
                                : 0d;
                            break;
                        case LabelMode.Fixed:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            // Percentage mode takes the given percent of |value| for both sides,
                            // e.g. 10 on a value of 40 gives 4.
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    float plusHeight = (float)plus / valueRange * bounds.Height;
                    float minusHeight = (float)minus / valueRange * bounds.Height;
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= top;
                        }
                        else
                        {
                            anchor.Y += top;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += top;
                        }
                        else
                        {
                            anchor.Y -= top;
                        }
                    }
                    errorBars.yct(anchor, plusHeight, minusHeight);
                }

                // barTop is the upper screen edge: for a bar growing upward it is baseline minus
                // top, and for one growing downward it is the stack's far edge minus the bar's own
                // height.
                float barTop;
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    if (value < 0d)
                    {
                        barTop = baseline - top;
                    }
                    else
                    {
                        barTop = baseline + top - height;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseline + top - height;
                    }
                    else
                    {
                        barTop = baseline - top;
                    }
                }

                if (point.arsl().agyw())
                {
                    height--;
                }

                // One pixel is added to the height, cancelling the decrement above when that flag
                // is set. originalRect keeps the unclipped rectangle for the returned row.
                RectangleF barRect = new RectangleF(left, barTop, barWidth, height + 1f);
                RectangleF originalRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
                // Vertical clipping trims the rectangle to bounds, allowing a one-pixel overhang
                // at the bottom.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = (float)bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // Bars wholly left or right of bounds get no row and are not drawn; an overlapping
                // bar is trimmed on one side only.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = (float)bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A clipped bar is kept only if about a third of its width remains. Example:
                    // barWidth 28 needs (28 - 1) / 3 = 9, so a visible width of 8 passes, since 8
                    // + 1 >= 9.
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // A zero-height bar is not drawn but still gets a row.
                        if (!empty)
                        {
                            DrawBar(context, point, barRect, baseline, valueAxis, bounds);
                        }

                        object[] row = new object[5];
                        bool above;
                        // above means the bar's centre lies above the baseline; a zero value has
                        // no extent, so the value-axis flag decides instead.
                        if (barRect.Y + barRect.Height / 2f < baseline)
                        {
                            above = true;
                        }
                        else if (value != 0d)
                        {
                            above = false;
                        }
                        else
                        {
                            above = !valueAxis.__n73475cb40a568e8da8a045ce();
                        }
                        row[0] = seriesId;
                        row[1] = index;
                        row[2] = originalRect;
                        row[3] = categoryAxis;
                        row[4] = above;
                        // Points with this flag set are still drawn but left out of the result.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(row);
                        }
                        // Only when this series flag is set are the clipped rectangle and its side
                        // passed on, as a pair.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            clipItems.Add(barRect);
                            clipItems.Add(above);
                        }
                    }
                }
            }
            // Called for every index, including null points with an empty list; clipState is
            // shared across all calls through the ref parameter.
            ClipBarsToBounds(context, series, ref clipState, clipItems);
        }
        return result;
    }
}
