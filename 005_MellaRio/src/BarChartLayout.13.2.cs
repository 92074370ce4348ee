/*
 * Lays out one series of a 100%-stacked line chart and draws its line, drop lines, error bars,
 * high-low lines, up/down bars and point markers. Data moves through two passes. The first pass
 * walks the stacked series and turns each point into a pixel position, computed as its cumulative
 * share of the category's absolute total. It collects one track of positions per series, plus the
 * target series' visible points and label items. The second pass reads those tracks category by
 * category to draw the cross-series decorations, then the markers are drawn and the label items
 * are returned to the caller.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    private static ArrayList BuildLayout(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline)
    {
        ChartModel chart = series.moy();
        // These two kinds are the filter passed to both aqsr calls, so they decide which series
        // count as part of the stack.
        ArgumentKind[] kinds = new ArgumentKind[2];
        kinds[0] = ArgumentKind.LineStacked100;
        kinds[1] = ArgumentKind.LineMarkersStacked100;
        AxisKind axisKind = series.mpr();
        DataSeries seriesList = chart.agdh();
        int seriesCount = seriesList.Count;
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // The axis kind decides which pair of axes and which category list the layout uses.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.agdd();
            valueAxis = chart.agdk();
            categories = ListHelper.hle(chart.agdh().aqss(), series.moy().__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.agdc();
            valueAxis = chart.agdj();
            categories = ListHelper.hle(chart.agdh().aqsq(), series.moy().__n7a61b53701befdae0eeeffae());
        }

        // zeroY is where value zero falls. For example, with __nb17ef6d19c7a5b1ee83b907c at 100
        // and __nf5ca38f748a1d6eaf726b8a4 at 0, it is the bottom edge normally and the top edge
        // when the value axis flag is set.
        float zeroY;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        LabelFormat dropLineFormat = series.mpj();
        LabelFormat highLowFormat = series.mpk();
        BandModel upBarFormat = series.mpm();
        BandModel downBarFormat = series.mpn();
        int categoryCount = categories.Count;
        ValueRange categoryRange = categoryAxis.__n86e50149658661312a9e0b35();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // When either flag is set, points sit half a slot in (see the offset below), and the count
        // gets one extra slot. Otherwise the count is forced to at least 1 so the width division
        // below never divides by zero.
        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = ScaleMath.axdc(categoryRange, maxCategory, minCategory, series.moy().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = ScaleMath.axdc(categoryRange, maxCategory, minCategory, series.moy().__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a width of 400 with 4 slots gives 100 pixels per slot.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        // barSpan keeps whatever the last processed point computed. The second pass uses it for
        // every up/down bar.
        float barSpan = 0f;
        ArrayList labelItems = new ArrayList();
        ArrayList tracks = new ArrayList();
        ArrayList visiblePoints = new ArrayList();
        IList stackSeries = seriesList.aqsr(axisKind, kinds);

        // Series other than the target are laid out only to feed high-low lines and up/down bars.
        // When the chart's agdw flag is set, or when neither of those features is on, they are
        // skipped.
        for (int seriesIndex = 0; seriesIndex < stackSeries.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)stackSeries[seriesIndex];
            if (chart.agdw() && !current.Equals(series))
            {
                continue;
            }
            if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
            {
                continue;
            }

            // The first stackDepth entries of stackSeries are treated as lying beneath current
            // when its values are accumulated.
            int stackDepth = seriesList.aqsr(current, axisKind, kinds);
            int seriesNumber = current.mpu();
            Pen pen = null;
            // Missing points are added as null, so the second pass can read each track by category
            // position.
            ArrayList track = new ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint3 point = current.mpg().opl(pointIndex);
                if (point == null)
                {
                    track.Add(null);
                    if (current.Equals(series))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                // Only the pen from the last non-null point survives the loop. That pen strokes
                // the series line and is then disposed.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = GraphicsHelper.xir(point.xkj());
                int category = int.Parse(categories[pointIndex].ToString());
                category = ScaleMath.axda(categoryRange, category, series.moy().__n7a61b53701befdae0eeeffae());
                int slot = ScaleMath.axdc(categoryRange, category, minCategory, series.moy().__n7a61b53701befdae0eeeffae());
                // Continuing the example, slot 2 gives an offset of 200, or 250 with the half-slot
                // shift. The x position is then X+250, or X+Width-250 when the category axis is
                // reversed by its flag.
                float offset = (float)(slotWidth * slot);
                barSpan = (float)(slotWidth * ScaleMath.axdc(categoryRange, ScaleMath.axda(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, series.moy().__n7a61b53701befdae0eeeffae()), category, series.moy().__n7a61b53701befdae0eeeffae()));
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x;
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    x = bounds.X + offset;
                }
                else
                {
                    x = bounds.X + bounds.Width - offset;
                }

                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on the positive values below them, and negative
                // values only on the non-positive ones. This keeps each direction's running sum
                // separate.
                if (value >= 0d)
                {
                    for (int i = 0; i < stackDepth; i++)
                    {
                        DataPoint3 below = ((DataSeries2)stackSeries[i]).mpg().opl(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < stackDepth; i++)
                    {
                        DataPoint3 below = ((DataSeries2)stackSeries[i]).mpg().opl(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue <= 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }

                // The total takes absolute values across every stacked series, not just those
                // below, so each share is a fraction of the whole category.
                for (int i = 0; i < stackSeries.Count; i++)
                {
                    DataPoint3 other = ((DataSeries2)stackSeries[i]).mpg().opl(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }
                // A category whose points all sum to zero in magnitude cannot be expressed as a
                // percentage, so no position, label or visible point is recorded; like a null
                // point it adds an explicit null to its track slot.
                if (total == 0d)
                {
                    track.Add(null);
                    if (current.Equals(series))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                // The share is converted to a percent, then to pixels through the value axis span.
                // For example, with 20 below and 30 for current out of 100, the stack is 50%. With
                // a span of 100 and a height of 200, that gives 100 pixels from zero.
                float y = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                AxisScale2 errorBars = series.mpa();
                // Error bars apply only to the target series, and only when the bar state is not
                // Horizontal and the point is not flagged by __n5feceb66ffc86f38d952786c.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Horizontal && current.Equals(series))
                {
                    PointF origin = new PointF(x, zeroY);
                    double minus = 0d;
                    double plus = 0d;
                    float minusLength = 0f;
                    float plusLength = 0f;
                    if (!point.__n5feceb66ffc86f38d952786c())
                    {
                        switch (errorBars.__ne7f6c011776e8db7cd330b54())
                        {
                            case LabelMode.Custom:
                                // Custom amounts come per point from two lists. A list too short
                                // to reach this index yields 0 for that side.
                                minus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
                                plus = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                                break;
                            case LabelMode.FixedValue:
                                minus = errorBars.__nd4735e3a265e16eee03f5971();
                                plus = minus;
                                break;
                            case LabelMode.Percentage:
                                minus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                                plus = minus;
                                break;
                        }
                        // The error amounts are rescaled into the same percent-of-total units as
                        // the point. For example, a fixed 10 on a total of 200 becomes 5%, which
                        // is 10 pixels with a span of 100 and a height of 200.
                        plus = total != 0d ? plus * 100d / total : 0d;
                        minus = total != 0d ? minus * 100d / total : 0d;
                        minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                        plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                        // The origin is moved from zeroY to the point's position, using the same
                        // direction rules as the point itself below.
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                origin.Y -= y;
                            }
                            else
                            {
                                origin.Y += y;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                origin.Y += y;
                            }
                            else
                            {
                                origin.Y -= y;
                            }
                        }
                        errorBars.axdx(origin, minusLength, plusLength);
                    }
                }

                // Positive values move away from zeroY upward on screen unless the value axis flag
                // flips the direction. Negative values move the opposite way.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    y = value < 0d ? zeroY - y : zeroY + y;
                }
                else
                {
                    y = value < 0d ? zeroY + y : zeroY - y;
                }

                PointF pointPosition = new PointF(x, y);
                if (track.Count != 0)
                {
                    InsertSorted(pointPosition, track, categoryAxis.__n2c624232cdd221771294dfbb());
                }
                else
                {
                    track.Add(pointPosition);
                }
                // Everything past this point (drop lines, visible points and labels) is recorded
                // only for the target series.
                if (!current.Equals(series))
                {
                    continue;
                }
                if (showDropLines)
                {
                    GraphicsHelper.xiq(context, x, y, x, baseline, dropLineFormat);
                }
                visiblePoints.Add(pointPosition);
                // Each label item is an object array of series number, point index, pixel position
                // and category axis, in that order.
                if (!point.__n5feceb66ffc86f38d952786c())
                {
                    object[] item = new object[4];
                    item[0] = seriesNumber;
                    item[1] = pointIndex;
                    item[2] = pointPosition;
                    item[3] = categoryAxis;
                    labelItems.Add(item);
                }
            }

            if (current.Equals(series))
            {
                // If the series had no drawable point, no pen was created in the loop, so the
                // series' own format supplies one.
                if (pen == null)
                {
                    pen = GraphicsHelper.xir(current.mpc());
                }
                StrokeTrack(context, current, track, pen, bounds);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            tracks.Add(track);
        }

        for (int categoryPosition = 0; categoryPosition < categoryCount; categoryPosition++)
        {
            // For each category, the tracks give the highest and lowest pixel Y, the Y of the
            // first and last track, and the X of the last track that has a point there.
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int trackIndex = 0; trackIndex < tracks.Count; trackIndex++)
            {
                ArrayList trackPoints = (ArrayList)tracks[trackIndex];
                // Tracks shorter than the category list and null entries are skipped, so missing
                // or zero-total categories add nothing.
                if (trackPoints.Count <= categoryPosition || trackPoints[categoryPosition] == null)
                {
                    continue;
                }
                PointF trackPoint = (PointF)trackPoints[categoryPosition];
                centerX = trackPoint.X;
                if (!hasMax)
                {
                    maxY = trackPoint.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < trackPoint.Y)
                    {
                        minY = maxY;
                        maxY = trackPoint.Y;
                    }
                    else
                    {
                        minY = trackPoint.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < trackPoint.Y)
                    {
                        maxY = trackPoint.Y;
                    }
                    if (minY > trackPoint.Y)
                    {
                        minY = trackPoint.Y;
                    }
                }
                // Because of the else-if, a single track never sets hasLast, so up/down bars need
                // at least two tracks.
                if (trackIndex == 0)
                {
                    firstY = trackPoint.Y;
                    hasFirst = true;
                }
                else if (trackIndex == tracks.Count - 1)
                {
                    lastY = trackPoint.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points in the category. IsWithinBounds receives
            // the coordinates by reference before the line is drawn.
            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin && IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref centerX, ref maxY, ref centerX, ref minY))
            {
                GraphicsHelper.xiq(context, centerX, maxY, centerX, minY, highLowFormat);
            }

            if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // The bar width shrinks by the gap ratio. For example, a barSpan of 100 with a gap
                // of 50 (ratio 0.5) gives 66 pixels.
                int barWidth = (int)(barSpan / (1f + gapRatio));
                RectangleF barRect = default(RectangleF);
                // The comparison is in pixels: firstY <= lastY means the first track's point sits
                // at or above the last track's on screen. That case uses the down-bar format, and
                // the other uses the up-bar format.
                if (firstY <= lastY)
                {
                    barRect.Width = barWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    DrawFilledRegion(context, downBarFormat, barRect);
                }
                else
                {
                    barRect.Width = barWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    DrawFilledRegion(context, upBarFormat, barRect);
                }
            }
        }

        // Markers are drawn after all lines and bars so they appear on top, and the label items
        // are handed back to the caller.
        DrawVisiblePoints(context, series, visiblePoints, bounds);
        return labelItems;
    }
}
