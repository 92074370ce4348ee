/*
 * Lays out the rectangles for bar series of one chart kind, stacking each series on the same-kind
 * series before it, clipping to the plot area and collecting one entry per visible bar. It also
 * holds a helper that inserts a point into an X-ordered list that may contain null slots.
 * BuildBarLayout picks the axes for the series's axis group and, for one category-axis type, hands
 * off to BuildCategoryBarLayout, which places bars by units counted from the category-axis minimum
 * instead of by point index. Both compute the zero baseline, the bar width from gap and overlap,
 * and the stacked height, then add error bars and call PlaceDataLabel and ConnectSegments per
 * point. One connected-segments list is passed by ref through each loop.
 */
using System;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Inserts point into points so that X values stay ascending between indices start and end.
    /// Null slots are skipped and never compared. The range narrows like a binary search: ranges
    /// wider than two slots probe the middle, while ranges of two slots or one slot insert
    /// directly. Ties on X are placed after the matching point, because the comparisons test with
    /// &gt;=.
    /// </summary>
    private static void InsertPointSorted(PointF point, int start, int end, System.Collections.ArrayList points)
    {
        // range is the index distance: 0 means one slot and 1 means two slots. The first branch
        // handles wider ranges and also negative ones.
        int range = end - start;
        if (range > 1 || range < 0)
        {
            // Trims null slots from both ends so that first and last are real points. If trimming
            // collapses the range to one index, the recursive call hands the work to the
            // single-slot branch below.
            while (points[start] == null)
            {
                start++;
                if (start == end)
                {
                    BarLayout.InsertPointSorted(point, start, end, points);
                    return;
                }
            }
            while (points[end] == null)
            {
                end--;
                if (start == end)
                {
                    BarLayout.InsertPointSorted(point, start, end, points);
                    return;
                }
            }
            // Points outside first..last go straight to an end. At or beyond last they go after
            // it, using Add when last is the final element. Below first they go in front of it.
            PointF first = (PointF)points[start];
            PointF last = (PointF)points[end];
            if (point.X >= last.X)
            {
                if (end == points.Count - 1)
                {
                    points.Add(point);
                }
                else
                {
                    points.Insert(end + 1, point);
                }
            }
            else if (point.X < first.X)
            {
                points.Insert(start, point);
            }
            else
            {
                // Between first and last, probe from the middle. upper walks right past nulls to
                // the nearest real point and stops at end at the latest, since end was trimmed to
                // a real point. With start 0, end 6 and nulls at 3 and 4, middle is 3 and upper
                // becomes 5.
                int middle = (end + start) / 2;
                int upper = middle;
                while (points[upper] == null)
                {
                    upper++;
                }
                if (upper < end)
                {
                    PointF upperPoint = (PointF)points[upper];
                    // At or after the upper probe, the point belongs after upper. It goes directly
                    // before end when the two are neighbours. Otherwise the inner range is
                    // searched again; that range leaves out end, because the point is already
                    // known to be below last.
                    if (point.X >= upperPoint.X)
                    {
                        if (end - upper == 1)
                        {
                            points.Insert(end, point);
                        }
                        else
                        {
                            BarLayout.InsertPointSorted(point, upper + 1, end - 1, points);
                        }
                        return;
                    }
                }
                // Otherwise probe leftward from middle. lower stops at start at the latest,
                // because start holds a real point.
                int lower = middle;
                while (points[lower] == null)
                {
                    lower--;
                }
                if (lower > start)
                {
                    PointF lowerPoint = (PointF)points[lower];
                    // At or after lower, the point sits between lower and upper: either the upper
                    // test failed, or upper reached end. It goes right after lower, ahead of any
                    // nulls between the two probes.
                    if (point.X >= lowerPoint.X)
                    {
                        points.Insert(lower + 1, point);
                        return;
                    }
                    // Below lower: lower is at least start+1 and at most middle, so here it is the
                    // slot right after start. The point then lies between first and lower and goes
                    // in front of lower. Otherwise the inner range start+1..lower-1 is searched.
                    if (middle - start == 1)
                    {
                        points.Insert(lower, point);
                        return;
                    }
                    BarLayout.InsertPointSorted(point, start + 1, lower - 1, points);
                    return;
                }
                else
                {
                    // The lower probe hit the range start, so the point falls between first and the
                    // upper probe with no real point in between.
                    if (lower == start)
                    {
                        points.Insert(upper, point);
                    }
                }
            }
            return;
        }
        // Two slots: a null at either end shrinks the range to the other slot. Two real points
        // leave three places to go: after last, between them, or before first.
        if (range == 1)
        {
            if (points[start] == null)
            {
                BarLayout.InsertPointSorted(point, start + 1, end, points);
                return;
            }
            if (points[end] == null)
            {
                BarLayout.InsertPointSorted(point, start, end - 1, points);
                return;
            }
            PointF first = (PointF)points[start];
            PointF last = (PointF)points[end];
            if (point.X >= last.X)
            {
                if (end == points.Count - 1)
                {
                    points.Add(point);
                    return;
                }
                points.Insert(end + 1, point);
                return;
            }
            else
            {
                if (point.X >= first.X)
                {
                    points.Insert(end, point);
                    return;
                }
                points.Insert(start, point);
                return;
            }
        }
        else
        {
            // One slot: a null slot gives no bound, so the point goes after it. A real point is
            // compared once.
            if (points[start] == null)
            {
                if (end == points.Count - 1)
                {
                    points.Add(point);
                }
                else
                {
                    points.Insert(end + 1, point);
                }
                return;
            }
            PointF only = (PointF)points[start];
            if (point.X >= only.X)
            {
                if (end == points.Count - 1)
                {
                    points.Add(point);
                    return;
                }
                points.Insert(end + 1, point);
                return;
            }
            else
            {
                points.Insert(start, point);
            }
        }
    }

    /// <summary>
    /// Returns an object[] for each visible bar of series: series index, point index, unclipped
    /// rectangle, category axis, and a flag that is true when the bar lies above the baseline. Bars
    /// are placed by point index on evenly divided category slots; for one category type the work
    /// is delegated to BuildCategoryBarLayout. As side effects, the method adds error bars, places
    /// data labels and feeds ConnectSegments.
    /// </summary>
    internal static System.Collections.ArrayList BuildBarLayout(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, int categoryCount)
    {
        ChartArea chartArea = series.GetChartArea();
        // Only series of this kind on the same axis group count toward bar width, position and
        // stacking.
        ChartKind chartKind = ChartKind.Value15;
        SeriesCollection seriesCollection = chartArea.GetSeries();
        AccessLevel axisGroup = series.GetAxisGroup();
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        int seriesCount;
        // Any axis group other than Value0 uses the secondary axes and counts the secondary
        // series.
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetPrimaryCategoryAxis();
            valueAxis = chartArea.GetPrimaryValueAxis();
            seriesCount = seriesCollection.CountSeries(AccessLevel.Value0, chartKind);
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            seriesCount = seriesCollection.CountSeries(AccessLevel.Value1, chartKind);
        }
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            return BarLayout.BuildCategoryBarLayout(canvas, series, plotArea);
        }
        // baseline is the pixel Y of value zero. With minimum -50, maximum 150, plot Y 10 and
        // height 200, it is 10 + 150 / 200 * 200 = 160. On a reversed axis the same distance is
        // measured up from the bottom.
        float baseline = 0f;
        if (!valueAxis.IsReversed())
        {
            baseline = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
        }
        else
        {
            baseline = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
        }
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int slotCount = 0;
        // A fixed category-axis maximum replaces the passed category count.
        int categories = categoryCount;
        if (categoryAxis.IsMaximumFixed)
        {
            categories = (int)categoryAxis.GetMaximum();
        }
        // When neither the axis nor the chart area puts the axis between categories, categories
        // sit on tick marks, which gives one slot fewer (at least 1). Otherwise each category gets
        // a full slot.
        if (!categoryAxis.IsBetweenCategories() && !chartArea.IsAxisBetweenCategories())
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        else
        {
            slotCount = categories;
        }
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        float offset = 0f;
        // stackedSeries lists the same-kind series of this axis group. seriesIndex is this
        // series's position in that list; it bounds the stacking loops and sets the horizontal
        // offset. A value of -1 means the series is not among them, and an empty list is returned.
        System.Collections.IList stackedSeries = seriesCollection.GetSeriesOfKinds(axisGroup, new ChartKind[]
        {
            chartKind
        });
        int seriesIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartKind[]
        {
            chartKind
        });
        if (seriesIndex == -1)
        {
            return result;
        }
        int seriesNumber = series.GetIndex();
        DataPointCollection dataPoints = series.GetDataPoints();
        // connectedSegments carries state from point to point. It is passed by ref to
        // ConnectSegments after every point, including points that produced no bar.
        System.Collections.ArrayList connectedSegments = new System.Collections.ArrayList();
        for (int j = 0; j < dataPoints.Count; j++)
        {
            DataPoint dataPoint = dataPoints.GetPoint(j);
            // Each slot holds seriesCount bars, reduced by the overlap between neighbours, plus
            // one gap. With a slot of 100, three series, overlap 0 and gap 1.5, barWidth is 100 /
            // 4.5 ≈ 22.2, the gap is ≈ 33.3, and series 2 starts 44.4 past the half gap. With
            // overlap 1, every series shares one position, with width 100 / 2.5 = 40.
            float barWidth = (float)slotWidth / ((float)seriesCount - overlap * ((float)seriesCount - 1f) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            offset = seriesIndex * (barWidth - overlapWidth);
            float barX = (float)slotWidth * j + gap / 2f + offset;
            // With categories on tick marks, the bar group is shifted left by half a slot to
            // centre it on the tick.
            if (!categoryAxis.IsBetweenCategories() && !chartArea.IsAxisBetweenCategories())
            {
                barX -= (float)(slotWidth / 2.0);
            }
            // A reversed category axis mirrors the bar inside the plot area. barX is still
            // relative to the plot area here, so the bar width is subtracted to find the new left
            // edge.
            if (categoryAxis.IsReversed())
            {
                barX = (float)plotArea.X + (float)plotArea.Width - barX - barWidth;
            }
            else
            {
                barX += (float)plotArea.X;
            }
            System.Collections.ArrayList segment = new System.Collections.ArrayList();
            if (dataPoint != null)
            {
                // A non-negative value adds the positive values of earlier series at this index,
                // and a negative value adds their non-positive ones, so the two signs stack on
                // separate sides of the baseline. With earlier values 30 and -10 and this value
                // 20, stackedValue is 50.
                double value = dataPoint.GetValue();
                double stackedValue = value;
                if (value >= 0.0)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[k]).GetDataPoints().GetPoint(j);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int l = 0; l < seriesIndex; l++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[l]).GetDataPoints().GetPoint(j);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                // barHeight is this point's own pixel height. barTop starts as the pixel distance
                // from the baseline to the outer end of the stack and is turned into a Y
                // coordinate below.
                float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                float barTop = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                // A zero-height bar still gets a rectangle and an entry, but no data label.
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                // Error bars are added unless the display type is Value2. They start at the bar
                // centre on the outer end of the stack.
                if (errorBars != null && errorBars.GetDisplayType() != AuthScheme.Value2)
                {
                    PointF anchor = new PointF(barX + barWidth / 2f, baseline);
                    double plusAmount = 0.0;
                    double minusAmount = 0.0;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    // Value0 reads per-point plus and minus amounts, using 0 where a list is
                    // shorter than the point index. Value1 uses one fixed amount both ways. Value2
                    // takes a percentage of the point's absolute value, so 10 on a value of 40
                    // gives 4 each way. Other types leave both amounts at 0.
                    switch (errorBars.GetValueType())
                    {
                    case NodeKind3.Value0:
                        plusAmount = ((errorBars.GetPlusValues().Count > j) ? errorBars.ToDouble(errorBars.GetPlusValues()[j]) : 0.0);
                        minusAmount = ((errorBars.GetMinusValues().Count > j) ? errorBars.ToDouble(errorBars.GetMinusValues()[j]) : 0.0);
                        break;
                    case NodeKind3.Value1:
                        plusAmount = errorBars.GetAmount();
                        minusAmount = plusAmount;
                        break;
                    case NodeKind3.Value2:
                        plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100.0;
                        minusAmount = plusAmount;
                        break;
                    }
                    // Amounts are scaled to pixels with the same units-to-pixels factor as the bar
                    // heights.
                    plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                    minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                    // The anchor moves away from the baseline in the direction the stack grows.
                    // That is down on screen for negative values unless the value axis is
                    // reversed.
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0.0)
                        {
                            anchor.Y += barTop;
                        }
                        else
                        {
                            anchor.Y -= barTop;
                        }
                    }
                    else if (value < 0.0)
                    {
                        anchor.Y -= barTop;
                    }
                    else
                    {
                        anchor.Y += barTop;
                    }
                    errorBars.AddBar(anchor, plusLength, minusLength);
                }
                // Turns barTop into the bar's top Y. On a non-reversed axis a positive bar rises,
                // so its top is the baseline minus the stacked distance. A negative bar hangs
                // down, so its top is the stack's outer end minus its own height: with baseline
                // 160, stacked 50 px and height 20 px, top = 160 + 50 - 20 = 190. A reversed axis
                // swaps the two cases.
                if (!valueAxis.IsReversed())
                {
                    if (value < 0.0)
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseline - barTop;
                    }
                }
                else if (value < 0.0)
                {
                    barTop = baseline - barTop;
                }
                else
                {
                    barTop = baseline + barTop - barHeight;
                }
                // The rectangle gets one extra pixel of height. With a border, that pixel is taken
                // back first, so a bordered bar keeps exactly barHeight.
                if (dataPoint.GetFormat().HasBorder())
                {
                    barHeight -= 1f;
                }
                RectangleF rectangleF = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
                // rectangleF2 keeps the unclipped bounds for the result entry. rectangleF is
                // clipped to the plot area and is used for labels, the above-baseline flag and
                // series lines.
                RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
                if (rectangleF.Y < (float)plotArea.Y)
                {
                    rectangleF.Height -= (float)plotArea.Y - rectangleF.Y;
                    rectangleF.Y = (float)plotArea.Y;
                }
                // The bottom is clipped only when it overshoots by more than one pixel, and is
                // then trimmed exactly to the plot bottom.
                if (rectangleF.Bottom > (float)(plotArea.Bottom + 1))
                {
                    rectangleF.Height -= rectangleF.Bottom - (float)plotArea.Bottom;
                }
                // Bars wholly left or right of the plot area are skipped. Others are trimmed on
                // one side only, and the left side is checked first.
                if (rectangleF.Right >= (float)plotArea.X && rectangleF.Left <= (float)plotArea.Right)
                {
                    if (rectangleF.X < (float)plotArea.X)
                    {
                        rectangleF.Width -= (float)plotArea.X - rectangleF.X;
                        rectangleF.X = (float)plotArea.X;
                    }
                    else if (rectangleF.Right > (float)plotArea.Right)
                    {
                        rectangleF.Width -= rectangleF.Right - (float)plotArea.Right;
                    }
                    // Bars clipped to under about a third of their width are dropped. With
                    // barWidth 22, the visible width plus 1 must reach 7.
                    if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            BarLayout.PlaceDataLabel(canvas, dataPoint, rectangleF, baseline, valueAxis, plotArea);
                        }
                        // The last element is true when the clipped bar's centre lies above the
                        // baseline, or when the value is zero on a non-reversed axis.
                        object[] entry = new object[]
                        {
                            seriesNumber,
                            j,
                            rectangleF2,
                            categoryAxis,
                            (rectangleF.Y + rectangleF.Height / 2f < baseline || (value == 0.0 && !valueAxis.IsReversed())) ? true : false
                        };
                        // Points whose IsEmpty() is true may still get a data label above and
                        // still add to series lines, but they are left out of the result.
                        if (!dataPoint.IsEmpty())
                        {
                            result.Add(entry);
                        }
                        // For series lines, the segment holds the clipped rectangle followed by
                        // the same above-baseline flag.
                        if (series.HasSeriesLines())
                        {
                            segment.Add(rectangleF);
                            segment.Add((rectangleF.Y + rectangleF.Height / 2f < baseline || (value == 0.0 && !valueAxis.IsReversed())) ? true : false);
                        }
                    }
                }
            }
            // Called once per point in index order, with an empty segment when no bar was kept.
            BarLayout.ConnectSegments(canvas, series, ref connectedSegments, segment);
        }
        return result;
    }

    /// <summary>
    /// Uses the same layout as BuildBarLayout, but each bar's slot is the number of base units from
    /// the category-axis minimum to that category, not the point index. The loop runs over the axis
    /// group's normalized categories, so the data point at each category index may be null and is
    /// then skipped.
    /// </summary>
    private static System.Collections.ArrayList BuildCategoryBarLayout(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea)
    {
        ChartArea chartArea = series.GetChartArea();
        AccessLevel axisGroup = series.GetAxisGroup();
        ChartKind chartKind = ChartKind.Value15;
        SeriesCollection seriesCollection = chartArea.GetSeries();
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ChartAxis categoryAxis;
        ChartAxis valueAxis;
        int seriesCount;
        System.Collections.ArrayList categoryValues;
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetPrimaryCategoryAxis();
            valueAxis = chartArea.GetPrimaryValueAxis();
            seriesCount = seriesCollection.CountSeries(AccessLevel.Value0, chartKind);
            // Categories are normalized with the chart area's base unit. Each one must print as an
            // integer, because int.Parse is applied to it below and throws otherwise.
            System.Collections.ArrayList categories = chartArea.GetSeries().GetPrimaryCategories();
            categoryValues = SeriesValueHelper.NormalizeDates(categories, chartArea.GetBaseUnit());
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            seriesCount = seriesCollection.CountSeries(AccessLevel.Value1, chartKind);
            System.Collections.ArrayList categories = chartArea.GetSeries().GetSecondaryCategories();
            categoryValues = SeriesValueHelper.NormalizeDates(categories, chartArea.GetBaseUnit());
        }
        // The baseline is computed as in BuildBarLayout.
        float baseline = 0f;
        if (!valueAxis.IsReversed())
        {
            baseline = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
        }
        else
        {
            baseline = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
        }
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int valueCount = categoryValues.Count;
        RankTier timeUnit = categoryAxis.GetBaseTimeUnit();
        // The axis minimum and maximum are truncated to int before units are counted.
        int axisMinimum = (int)categoryAxis.GetMinimum();
        int axisMaximum = (int)categoryAxis.GetMaximum();
        int slotCount = 0;
        // The slot count is the number of units from the axis minimum to the maximum, at least 1
        // with categories on tick marks. When categories sit between tick marks it is one more.
        if (!categoryAxis.IsBetweenCategories() && !chartArea.IsAxisBetweenCategories())
        {
            slotCount = AxisIntervalMath.CountUnits(timeUnit, axisMaximum, axisMinimum, chartArea.GetBaseUnit());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        else
        {
            slotCount = AxisIntervalMath.CountUnits(timeUnit, axisMaximum, axisMinimum, chartArea.GetBaseUnit()) + 1;
        }
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        System.Collections.ArrayList connectedSegments = new System.Collections.ArrayList();
        for (int i = 0; i < valueCount; i++)
        {
            DataPoint dataPoint = series.GetDataPoints().GetPoint(i);
            float barWidth = (float)(slotWidth / ((float)seriesCount - overlap * ((float)seriesCount - 1f) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            // Each category is snapped to its unit, and its distance from the axis minimum in
            // units gives the slot index. With slotWidth 30 and a category three units past the
            // minimum, the slot starts 90 px in.
            int categoryValue = int.Parse(categoryValues[i].ToString());
            categoryValue = AxisIntervalMath.AlignToUnit(timeUnit, categoryValue, chartArea.GetBaseUnit());
            int unitIndex = AxisIntervalMath.CountUnits(timeUnit, categoryValue, axisMinimum, chartArea.GetBaseUnit());
            float slotOffset = (float)(slotWidth * unitIndex);
            if (!categoryAxis.IsBetweenCategories() && !chartArea.IsAxisBetweenCategories())
            {
                slotOffset -= (float)(slotWidth / 2.0);
            }
            // Bars are nudged one pixel inward from the slot edge. A reversed axis measures from
            // the right edge and subtracts the bar width.
            float barX = 0f;
            if (categoryAxis.IsReversed())
            {
                barX = plotArea.X + plotArea.Width - slotOffset - gap / 2f - barWidth - 1f;
            }
            else
            {
                barX = plotArea.X + slotOffset + gap / 2f + 1f;
            }
            // Looked up on every iteration. When this series is not among the same-kind series,
            // the first iteration returns the empty result.
            System.Collections.IList stackedSeries = seriesCollection.GetSeriesOfKinds(axisGroup, new ChartKind[]
            {
                chartKind
            });
            int seriesIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartKind[]
            {
                chartKind
            });
            if (seriesIndex == -1)
            {
                return result;
            }
            int seriesNumber = series.GetIndex();
            // The series offset moves left on a reversed axis, because the mirroring was applied
            // before the offset.
            if (categoryAxis.IsReversed())
            {
                barX -= seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                barX += seriesIndex * (barWidth - overlapWidth);
            }
            System.Collections.ArrayList segment = new System.Collections.ArrayList();
            if (dataPoint != null)
            {
                // Stacking, error bars, the top-Y conversion and clipping repeat BuildBarLayout,
                // with i as the point index.
                double value = dataPoint.GetValue();
                double stackedValue = value;
                if (value >= 0.0)
                {
                    for (int j = 0; j < seriesIndex; j++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[j]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[k]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0.0)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                float barHeight = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                float barTop = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                if (errorBars != null && errorBars.GetDisplayType() != AuthScheme.Value2)
                {
                    PointF anchor = new PointF(barX + barWidth / 2f, baseline);
                    double plusAmount = 0.0;
                    double minusAmount = 0.0;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.GetValueType())
                        {
                        case NodeKind3.Value0:
                            plusAmount = ((errorBars.GetPlusValues().Count > i) ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0.0);
                            minusAmount = ((errorBars.GetMinusValues().Count > i) ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0.0);
                            break;
                        case NodeKind3.Value1:
                            plusAmount = errorBars.GetAmount();
                            minusAmount = plusAmount;
                            break;
                        case NodeKind3.Value2:
                            plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100.0;
                            minusAmount = plusAmount;
                            break;
                        }
                        plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                        minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * (float)plotArea.Height;
                        if (!valueAxis.IsReversed())
                        {
                            if (value < 0.0)
                            {
                                anchor.Y += barTop;
                            }
                            else
                            {
                                anchor.Y -= barTop;
                            }
                        }
                        else if (value < 0.0)
                        {
                            anchor.Y -= barTop;
                        }
                        else
                        {
                            anchor.Y += barTop;
                        }
                    }
                    // AddBar is called whenever the display-type test passed, even when both
                    // lengths are zero.
                    errorBars.AddBar(anchor, plusLength, minusLength);
                }
                if (!valueAxis.IsReversed())
                {
                    if (value < 0.0)
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseline - barTop;
                    }
                }
                else if (value < 0.0)
                {
                    barTop = baseline - barTop;
                }
                else
                {
                    barTop = baseline + barTop - barHeight;
                }
                if (dataPoint.GetFormat().HasBorder())
                {
                    barHeight -= 1f;
                }
                // The unclipped copy goes into the entry; the clipped rectangle goes to labels and
                // series lines.
                RectangleF rectangleF = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
                RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
                if (rectangleF.Y < (float)plotArea.Y)
                {
                    rectangleF.Height -= (float)plotArea.Y - rectangleF.Y;
                    rectangleF.Y = (float)plotArea.Y;
                }
                if (rectangleF.Bottom > (float)(plotArea.Bottom + 1))
                {
                    rectangleF.Height -= rectangleF.Bottom - (float)plotArea.Bottom;
                }
                if (rectangleF.Right >= (float)plotArea.X && rectangleF.Left <= (float)plotArea.Right)
                {
                    if (rectangleF.X < (float)plotArea.X)
                    {
                        rectangleF.Width -= (float)plotArea.X - rectangleF.X;
                        rectangleF.X = (float)plotArea.X;
                    }
                    else if (rectangleF.Right > (float)plotArea.Right)
                    {
                        rectangleF.Width -= rectangleF.Right - (float)plotArea.Right;
                    }
                    // Uses the same one-third visibility threshold as BuildBarLayout.
                    if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            BarLayout.PlaceDataLabel(canvas, dataPoint, rectangleF, baseline, valueAxis, plotArea);
                        }
                        // The entry layout matches BuildBarLayout, with the category index i as
                        // the point index.
                        object[] entry = new object[]
                        {
                            seriesNumber,
                            i,
                            rectangleF2,
                            categoryAxis,
                            (rectangleF.Y + rectangleF.Height / 2f < baseline || (value == 0.0 && !valueAxis.IsReversed())) ? true : false
                        };
                        if (!dataPoint.IsEmpty())
                        {
                            result.Add(entry);
                        }
                        if (series.HasSeriesLines())
                        {
                            segment.Add(rectangleF);
                            segment.Add((rectangleF.Y + rectangleF.Height / 2f < baseline || (value == 0.0 && !valueAxis.IsReversed())) ? true : false);
                        }
                    }
                }
            }
            // Called once per category in category order, with an empty segment when no bar was
            // kept.
            BarLayout.ConnectSegments(canvas, series, ref connectedSegments, segment);
        }
        return result;
    }
}
