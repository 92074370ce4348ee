/*
 * Computes pixel positions for a 100-percent stacked line series and draws it inside a plot
 * rectangle, with its error bars, drop lines, high-low lines and up/down bars. LayoutSeries first
 * resolves the category axis, value axis and category list for the series' axis group. It then
 * walks each series of the same stacked-line kinds on that group and turns every point into a
 * location whose height is its stacked value as a share of the category's absolute total. Only the
 * requested series draws lines, drop lines and error bars and adds label anchors. Other series are
 * laid out only so their positions can feed the per-category high-low lines and up/down bars that
 * are drawn afterwards.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Returns a list of object[4] anchors (series index, point index, pixel location, category
    /// axis), one for each non-empty point of the requested series that got a location; baselineY
    /// is the y that drop lines run down to.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext context, DataSeries series, Rectangle bounds, float baselineY)
    {
        ChartModel chart = series.GetChart();
        // Only series of these two stacked-100 kinds on the same axis group take part in stacking,
        // totals and the high-low and up/down passes.
        ElementKind2[] kinds = new ElementKind2[2];
        kinds[0] = ElementKind2.LineStacked100;
        kinds[1] = ElementKind2.LineMarkersStacked100;
        AxisKind axisGroup = series.GetAxisGroup();
        SeriesCollection allSeries = chart.GetSeries();
        int allSeriesCount = allSeries.Count;
        // Gap width is a percentage; for example 150 becomes 1.5, which is used later to narrow
        // the up/down bars.
        float gapRatio = series.GetGapWidth() / 100f;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        ArrayList categories;
        // The category list and both axes come from the series' own axis group, so a
        // secondary-axis series is placed against the secondary scale.
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = LayoutEngine2.FlattenItems((IList)chart.GetSeries().GetPrimaryCategories(), series.GetChart().IsDate1904());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = LayoutEngine2.FlattenItems((IList)chart.GetSeries().GetSecondaryCategories(), series.GetChart().IsDate1904());
        }

        float zeroY = 0f;
        // zeroY is the pixel y of value zero. Example: axis 0..100, bounds.Y 10 and height 200
        // give 10 + 100/100*200 = 210, the bottom edge; a reversed axis measures the same 200 up
        // from the bottom, giving the top edge.
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        bool hasDropLines = series.HasDropLines();
        TextStyle dropLineStyle = series.GetDropLineStyle();
        TextStyle highLowLineStyle = series.GetHighLowLineStyle();
        TextShape upBar = series.GetUpBar();
        TextShape downBar = series.GetDownBar();
        int categoryCount = categories.Count;
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();

        int slotCount = 0;
        // slotCount is the number of base-unit steps the category axis spans; between or centered
        // placement counts both ends, so a min-to-max difference of 4 gives 5 slots.
        if (categoryAxis.IsBetweenCategories() || chart.CentersCategories())
        {
            slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().IsDate1904()) + 1;
        }
        else
        {
            // Otherwise the difference is used as is, and it is floored at 1 so slotWidth below
            // never divides by zero.
            slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().IsDate1904());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        // barSpan is overwritten for every non-null point, so the up/down bars use the width from
        // the last such point; if there was none it stays 0 and the bars have zero width.
        float barSpan = 0f;
        ArrayList labelAnchors = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        // currentPoints holds one entry per category for the requested series only, null where it
        // has no location, and is what DrawVisiblePoints receives.
        ArrayList currentPoints = new ArrayList();
        IList groupSeries = allSeries.GetSeries(axisGroup, kinds);

        for (int seriesIndex = 0; seriesIndex < groupSeries.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)groupSeries[seriesIndex];
            // In a single-series pass only the requested series is processed, so no other series
            // feeds high-low lines or up/down bars.
            if (chart.IsSingleSeriesPass() && !current.Equals(series))
            {
                continue;
            }
            // Other series are needed only when the requested series draws up/down bars or
            // high-low lines.
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
            {
                continue;
            }

            // Series at positions before stackIndex in groupSeries are stacked beneath this one.
            int stackIndex = allSeries.IndexOf(current, axisGroup, kinds);
            int currentIndex = current.GetIndex();
            Pen pen = null;
            ArrayList points = new ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint3 point = current.GetPoints().GetPoint(pointIndex);
                // A missing point still adds a null, so each list index keeps matching its
                // category index.
                if (point == null)
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        currentPoints.Add(null);
                    }
                    continue;
                }

                // A fresh pen is made from each point's line style and the previous one is
                // disposed, so only the last pen survives; that pen is the one passed to
                // DrawSegments.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = StrokeDrawer.CreatePen(point.GetLineStyle());

                // The category value is parsed as an integer and snapped to the start of its
                // base-unit period; offset is how many base-unit steps it lies after the axis
                // minimum, scaled by slotWidth into pixels.
                int category = int.Parse(categories[pointIndex].ToString());
                category = DashPainter.GetPeriodStart(baseUnit, category, series.GetChart().IsDate1904());
                int offset = DashPainter.CalculateDateDifference(baseUnit, category, minCategory, series.GetChart().IsDate1904());
                float categoryOffset = (float)(slotWidth * offset);
                // barSpan is the pixel width of one major-unit step from this category: the
                // base-unit distance between the category and the category advanced by the major
                // unit, times slotWidth.
                barSpan = (float)(slotWidth * DashPainter.CalculateDateDifference(baseUnit, DashPainter.AddDateUnits(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), category, series.GetChart().IsDate1904()), category, series.GetChart().IsDate1904()));
                // Between or centered placement moves the point to the middle of its slot, e.g. 20
                // px further when slotWidth is 40.
                if (categoryAxis.IsBetweenCategories() || chart.CentersCategories())
                {
                    categoryOffset += (float)(slotWidth / 2d);
                }

                float pointX = 0f;
                // A reversed category axis measures the offset leftward from the right edge.
                if (categoryAxis.IsReversed())
                {
                    pointX = bounds.X + bounds.Width - categoryOffset;
                }
                else
                {
                    pointX = bounds.X + categoryOffset;
                }

                double value = point.GetValue();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on the positive values of earlier series, and
                // negative values only on the non-positive ones. Example: earlier values 30 and
                // -10 give stacked 80 under a value of 50, and -30 under a value of -20.
                if (value >= 0d)
                {
                    for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
                    {
                        DataPoint3 below = ((DataSeries)groupSeries[belowIndex]).GetPoints().GetPoint(pointIndex);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.GetValue();
                        if (belowValue > 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
                    {
                        DataPoint3 below = ((DataSeries)groupSeries[belowIndex]).GetPoints().GetPoint(pointIndex);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.GetValue();
                        if (belowValue <= 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }

                // total is the sum of absolute values across every series in groupSeries at this
                // category, including series skipped above, so the shares don't depend on which
                // series is being laid out.
                for (int otherIndex = 0; otherIndex < groupSeries.Count; otherIndex++)
                {
                    DataPoint3 other = ((DataSeries)groupSeries[otherIndex]).GetPoints().GetPoint(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // A category whose values are all zero or missing would divide by zero below. It
                // is skipped with a null in points and currentPoints, so later indexes for this
                // series stay aligned.
                if (total == 0d)
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        currentPoints.Add(null);
                    }
                    continue;
                }

                // height turns the stacked share in percent into pixels along the value axis.
                // Example: stacked 80, total 80, axis 0..100 and bounds height 200 give 80*100/80
                // = 100, then 100/100*200 = 200 px.
                float height = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                LabelPainter errorBars = series.GetErrorBars();
                // Error bars are drawn only for the requested series and only when their direction
                // isn't horizontal; barOrigin is moved from zeroY by height in the same way as
                // pointY below, so the bars start at the point.
                if (errorBars != null && errorBars.GetDirection() != ValueKind4.Horizontal && current.Equals(series))
                {
                    PointF barOrigin = new PointF(pointX, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBars != null && !point.IsEmpty())
                    {
                        switch (errorBars.GetValueType())
                        {
                            case LabelPosition2.Custom:
                                // Custom values are read for each point; an index past the end of
                                // either list gives 0 for that side.
                                if (errorBars.GetPlusValues().Count > pointIndex)
                                {
                                    plus = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                                }
                                else
                                {
                                    plus = 0d;
                                }
                                if (errorBars.GetMinusValues().Count > pointIndex)
                                {
                                    minus = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                                }
                                else
                                {
                                    minus = 0d;
                                }
                                break;
                            case LabelPosition2.FixedValue:
                                plus = errorBars.GetAmount();
                                minus = plus;
                                break;
                            case LabelPosition2.Percentage:
                                // Percentage bars are a share of the point's own magnitude; for
                                // example 10 on a value of -40 gives 4 each way.
                                plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }

                        // The raw amounts are rescaled by the same 100/total factor and axis range
                        // as height. Example: 4 with total 80 becomes 5 percent, which is 10 px on
                        // an axis of 0..100 with height 200.
                        minus = total != 0d ? minus * 100d / total : 0d;
                        plus = total != 0d ? plus * 100d / total : 0d;
                        plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                        minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barOrigin.Y -= height;
                            }
                            else
                            {
                                barOrigin.Y += height;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                barOrigin.Y += height;
                            }
                            else
                            {
                                barOrigin.Y -= height;
                            }
                        }
                    }

                    if (current.Equals(series) && !point.IsEmpty())
                    {
                        errorBars.Draw(barOrigin, plusLength, minusLength);
                    }
                }

                // Positive values go up from zeroY and negative values go down, because screen y
                // grows downward; a reversed value axis swaps both directions.
                float pointY;
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        pointY = zeroY - height;
                    }
                    else
                    {
                        pointY = zeroY + height;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = zeroY + height;
                    }
                    else
                    {
                        pointY = zeroY - height;
                    }
                }

                PointF location = new PointF(pointX, pointY);
                if (points.Count != 0)
                {
                    InsertSortedPoint(location, points, categoryAxis.IsReversed());
                }
                else
                {
                    points.Add(location);
                }

                // Other series stop here; they only add their locations to points for the
                // per-category pass.
                if (!current.Equals(series))
                {
                    continue;
                }

                // Drop lines run vertically from the point to baselineY and are drawn even for
                // empty points.
                if (hasDropLines)
                {
                    StrokeDrawer.DrawLineSegment(context, pointX, pointY, pointX, baselineY, dropLineStyle);
                }
                currentPoints.Add(location);

                // An empty point keeps its location in currentPoints but gets no label anchor.
                if (point.IsEmpty())
                {
                    continue;
                }

                object[] anchor = new object[4];
                anchor[0] = currentIndex;
                anchor[1] = pointIndex;
                anchor[2] = location;
                anchor[3] = categoryAxis;
                labelAnchors.Add(anchor);
            }

            // Only the requested series draws its connecting segments; if no point produced a pen
            // in the loop, one is built from the series' line style.
            if (current.Equals(series))
            {
                if (pen == null)
                {
                    pen = StrokeDrawer.CreatePen(current.GetLineStyle());
                }
                DrawSegments(context, current, points, pen, bounds);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            // seriesPoints gets one list per processed series, in groupSeries order, so its first
            // and last lists supply open and close below.
            seriesPoints.Add(points);
        }

        // Each category is handled on its own: across the collected lists, the extreme y values
        // feed the high-low line and the first and last lists feed the up/down bar.
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            bool hasFirstPoint = false;
            bool hasSecondPoint = false;
            // maxY and minY are screen coordinates, so maxY is the lowest point on screen; minY is
            // set only once a second point is seen.
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;

            for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
            {
                ArrayList points = (ArrayList)seriesPoints[seriesIndex];
                if (points.Count <= categoryIndex || points[categoryIndex] == null)
                {
                    continue;
                }

                PointF location = (PointF)points[categoryIndex];
                // lineX ends up as the x of the last list that has a location at this index.
                lineX = location.X;
                if (!hasFirstPoint)
                {
                    maxY = location.Y;
                    hasFirstPoint = true;
                }
                else if (!hasSecondPoint)
                {
                    if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                    }
                    else
                    {
                        minY = location.Y;
                    }
                    hasSecondPoint = true;
                }
                else
                {
                    if (maxY < location.Y)
                    {
                        maxY = location.Y;
                    }
                    if (minY > location.Y)
                    {
                        minY = location.Y;
                    }
                }

                // Open comes from the first collected list and close from the last one.
                if (seriesIndex == 0)
                {
                    openY = location.Y;
                    hasOpen = true;
                }
                else if (seriesIndex == seriesPoints.Count - 1)
                {
                    closeY = location.Y;
                    hasClose = true;
                }
            }

            // A high-low line needs at least two points in the category, and it is drawn only when
            // FitWithinBounds returns true for the value axis clip mode; that call gets lineX
            // twice and can adjust the ends by reference.
            if (series.HasHighLowLines() && hasFirstPoint && hasSecondPoint
                && FitWithinBounds(valueAxis.GetClipMode(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
            {
                StrokeDrawer.DrawLineSegment(context, lineX, maxY, lineX, minY, highLowLineStyle);
            }

            // With only one collected list, seriesIndex 0 sets open and never close, so no bar is
            // drawn.
            if (series.HasUpDownBars() && hasOpen && hasClose)
            {
                // Bar width is the major-unit span narrowed by the gap ratio: a barSpan of 40 with
                // gap width 150 gives 40 / 2.5 = 16 px, truncated to an int.
                int barWidth = (int)(barSpan / (1f + gapRatio));
                RectangleF barBounds = default(RectangleF);
                // openY <= closeY means close lies at or below open on screen, which picks the
                // down-bar style; otherwise the up-bar style is used. Either way the bar starts at
                // the higher of the two y values and is centered on lineX.
                if (openY <= closeY)
                {
                    barBounds.Width = barWidth;
                    barBounds.Height = closeY - openY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = openY;
                    DrawCellFrame(context, downBar, barBounds);
                }
                else
                {
                    barBounds.Width = barWidth;
                    barBounds.Height = openY - closeY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = closeY;
                    DrawCellFrame(context, upBar, barBounds);
                }
            }
        }

        // The requested series' visible points are drawn last from currentPoints, after its lines
        // and bars.
        DrawVisiblePoints(context, series, currentPoints, bounds);
        return labelAnchors;
    }
}
