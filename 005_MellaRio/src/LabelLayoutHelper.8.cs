/*
 * Lays out and draws one stacked line series on a horizontal category axis, and returns label
 * placement records for its visible points. It picks the primary or secondary axes, gives each
 * category an x slot, and turns each cumulative stacked value into a y pixel measured from the
 * zero line. Error bars, drop lines, the series line and markers are drawn along the way. When the
 * series has up/down bars or high-low lines, the other stacked series on the same axis are
 * positioned too, so a second pass per category can span their points. Vertical category axes are
 * handed to DrawSeries instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Returns an ArrayList of object[] { series index, point index, location, category axis }, one
    /// per visible point of this series. baseline is the y where drop lines end, and pointCount is
    /// how many points are read from every series.
    /// </summary>
    internal static ArrayList LayoutSeries(RenderContext context, DataSeries series, Rectangle plotArea, float baseline, int pointCount)
    {
        ArrayList labelEntries = new ArrayList();
        ChartModel chart = series.GetChart();
        // The same kind filter is used to select the stacked series and to find this series' stack
        // position, so both agree on which series lie below.
        ElementKind2[] kinds = new ElementKind2[] { ElementKind2.LineStacked, ElementKind2.LineMarkersStacked };
        AxisKind axisKind = series.GetAxisKind();

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        if (categoryAxis.GetOrientation() == Orientation3.Vertical)
        {
            // Nothing below runs for a vertical category axis; DrawSeries produces the whole
            // result.
            return DrawSeries(context, series, plotArea, baseline);
        }

        float zeroY;
        if (valueAxis.IsReversed())
        {
            // Pixel y of value zero, measured down from the top, or up from the bottom when
            // reversed. Example: min -10, max 30, Height 200, Y 0 gives 0 + 30/40*200 = 150.
            zeroY = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }
        else
        {
            zeroY = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }

        SeriesCollection allSeries = chart.GetSeries();
        int seriesCount = allSeries.Count;
        // Gap width is a percentage; the ratio is used only for the up/down bar width.
        float gapRatio = series.GetGapWidth() / 100f;
        valueAxis.GetMinimum();
        valueAxis.GetMaximum();
        bool showDropLines = series.HasDropLines();
        TextStyle dropLineStyle = series.GetDropLineStyle();
        TextStyle highLowStyle = series.GetHighLowLineStyle();
        TextShape downBar = series.GetDownBars();
        TextShape upBar = series.GetUpBars();

        int categoryCount = pointCount;
        if (categoryAxis.HasFixedMaximum)
        {
            // A fixed category maximum changes the slot spacing, but the loops still read
            // pointCount points.
            categoryCount = (int)categoryAxis.GetMaximum();
        }

        int slotCount;
        // Between-category placement gives each category a whole slot. Otherwise points sit on
        // slot edges, so 5 categories need 4 slots; a single category is kept at 1 slot to avoid
        // dividing by zero.
        if (categoryAxis.IsCrossBetween() || chart.IsBetweenCategories())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList seriesPoints = new ArrayList();
        ArrayList currentPoints = new ArrayList();
        IList stackedSeries = allSeries.SelectSeries(axisKind, kinds);

        // Position i in stackedSeries is what the stacking sums below treat as lying under this
        // series.
        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            DataSeries other = (DataSeries)stackedSeries[seriesIndex];
            // In single-series layout only this series is positioned.
            if (chart.IsSingleSeriesLayout() && !other.Equals(series))
            {
                continue;
            }
            // Other series are needed only as input to up/down bars or high-low lines.
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !other.Equals(series))
            {
                continue;
            }

            int stackIndex = allSeries.IndexOfSeries(other, axisKind, kinds);
            int otherIndex = other.GetIndex();
            Pen pen = null;
            // A null is added for each missing point, so index pointIndex in points always refers
            // to the same category in the second pass.
            ArrayList points = new ArrayList();
            NodeList nodes = other.GetPoints();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = nodes.GetItem(pointIndex);
                if (point == null)
                {
                    points.Add(null);
                    if (other.Equals(series))
                    {
                        currentPoints.Add(null);
                    }
                    continue;
                }

                // A pen is made per point from that point's line style, and the previous one is
                // disposed. After the loop the pen of the last non-null point is the one passed to
                // DrawSegments.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = StrokeDrawer.CreatePen(point.GetLineStyle());

                // Example: slotWidth 100, pointIndex 2 gives 201. With between-category placement
                // over 5 slots of 80, it gives 80*2 + 1 + 40 = 201.
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.IsCrossBetween() || chart.IsBetweenCategories())
                {
                    x += (float)(slotWidth / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    // A reversed category axis mirrors x inside the plot area.
                    x = plotArea.X + plotArea.Width - x;
                }
                else
                {
                    x = plotArea.X + x;
                }

                double value = point.GetValue();
                double stackedValue = value;
                // Positive values add only the positive points below, and negative values only the
                // non-positive ones. Example: below values 3, -2, 4: a value of 5 stacks to 12,
                // and -1 stacks to -3.
                if (value >= 0d)
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint3 below = ((DataSeries)stackedSeries[i]).GetPoints().GetItem(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < stackIndex; i++)
                    {
                        DataPoint3 below = ((DataSeries)stackedSeries[i]).GetPoints().GetItem(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }

                // Pixel distance from the zero line. Example: stacked 12, range 40, Height 200
                // gives 60, so with zeroY 150 the point sits at y 90.
                float height = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;

                LabelPainter errorBars = series.GetLabelPainter();
                // For hidden points the origin stays on the zero line with zero lengths, and
                // nothing is drawn.
                if (errorBars != null && errorBars.GetDirection() != ValueKind4.Horizontal)
                {
                    PointF origin = new PointF((float)x, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;

                    if (!point.IsHidden())
                    {
                        switch (errorBars.GetValueType())
                        {
                            case LabelPosition2.Custom:
                                // A missing custom entry for this index counts as 0.
                                plus = errorBars.GetPlusValues().Count > pointIndex
                                    ? errorBars.ToValue(errorBars.GetPlusValues()[pointIndex])
                                    : 0d;
                                minus = errorBars.GetMinusValues().Count > pointIndex
                                    ? errorBars.ToValue(errorBars.GetMinusValues()[pointIndex])
                                    : 0d;
                                break;
                            case LabelPosition2.FixedValue:
                                plus = errorBars.GetAmount();
                                minus = plus;
                                break;
                            case LabelPosition2.Percentage:
                                // The percentage is taken of the point's own value, not the
                                // stacked total.
                                plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }

                        plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                        minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;

                        // Moves the origin by the same height and direction as pointY below, so
                        // the bar starts at the plotted point.
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                origin.Y -= height;
                            }
                            else
                            {
                                origin.Y += height;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                origin.Y += height;
                            }
                            else
                            {
                                origin.Y -= height;
                            }
                        }
                    }

                    if (other.Equals(series) && !point.IsHidden())
                    {
                        errorBars.Draw(origin, plusLength, minusLength);
                    }
                }

                float pointY;
                if (valueAxis.IsReversed())
                {
                    // A reversed value axis flips which side of the zero line positive values fall
                    // on.
                    pointY = value < 0d ? zeroY - height : zeroY + height;
                }
                else
                {
                    pointY = value < 0d ? zeroY + height : zeroY - height;
                }

                PointF location = new PointF((float)x, pointY);
                points.Add(location);
                if (other.Equals(series))
                {
                    // Drop lines are drawn even for hidden points. Hidden points also stay in
                    // currentPoints for DrawVisiblePoints but get no label entry.
                    if (showDropLines)
                    {
                        StrokeDrawer.DrawLineSegment(context, (float)x, pointY, (float)x, baseline, dropLineStyle);
                    }
                    currentPoints.Add(location);
                    if (!point.IsHidden())
                    {
                        labelEntries.Add(new object[] { otherIndex, pointIndex, location, categoryAxis });
                    }
                }
            }

            if (other.Equals(series))
            {
                if (pen == null)
                {
                    // If every point was null, no point pen exists and the series line style is
                    // used.
                    pen = StrokeDrawer.CreatePen(other.GetLineStyle());
                }
                DrawSegments(context, other, points, pen, plotArea);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            seriesPoints.Add(points);
        }

        // Second pass, per category, across every collected series: maxY and minY hold the largest
        // and smallest pixel y. firstY comes from the first list, lastY from the last.
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int position = 0; position < seriesPoints.Count; position++)
            {
                ArrayList points = (ArrayList)seriesPoints[position];
                if (points.Count <= pointIndex || points[pointIndex] == null)
                {
                    continue;
                }

                PointF location = (PointF)points[pointIndex];
                // x depends only on pointIndex, so every series gives the same centerX here.
                centerX = location.X;

                // The first point seeds maxY. The second orders the pair into maxY and minY, and
                // later points only widen the range.
                if (!hasMax)
                {
                    maxY = location.Y;
                    hasMax = true;
                }
                else if (!hasMin)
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
                    hasMin = true;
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
                if (position == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (position == seriesPoints.Count - 1)
                {
                    // With a single collected list, position 0 is also the last, but the else-if
                    // leaves hasLast false, so up/down bars need at least two lists. They also
                    // need the first list to have this point.
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // The line needs at least two points. FitWithinBounds receives the endpoints by ref
            // and must return true for the line to be drawn.
            if (series.HasHighLowLines() && hasMax && hasMin
                && FitWithinBounds(valueAxis.GetCrossPosition(), plotArea, ref centerX, ref maxY, ref centerX, ref minY))
            {
                StrokeDrawer.DrawLineSegment(context, centerX, maxY, centerX, minY, highLowStyle);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // Example: slotWidth 100, gap width 150 gives 100 / 2.5 = 40 pixels.
                int barWidth = (int)(slotWidth / (1f + gapRatio));
                RectangleF bar = default(RectangleF);
                // Screen Y grows downward, so when firstY is at or above lastY on screen the
                // down-bar style is used. Otherwise the up-bar style is used. Both take their
                // height from the pixel difference.
                if (firstY <= lastY)
                {
                    // The bar spans from the smaller y to the larger and is centred on centerX.
                    bar.Width = barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = centerX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawCellFrame(context, downBar, bar);
                }
                else
                {
                    bar.Width = barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = centerX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawCellFrame(context, upBar, bar);
                }
            }
        }

        // Markers are drawn from this series' points only; the null placeholders keep their
        // positions aligned with point indexes.
        DrawVisiblePoints(context, series, currentPoints, plotArea);
        return labelEntries;
    }
}
