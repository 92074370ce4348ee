/*
 * Lays out and draws stacked line series for one chart, returning anchor data for the points of
 * the series passed in. Each stacked line series on the same axis group is walked in order. A
 * point's value is added to the same-sign values of the series before it, and that total is mapped
 * to a pixel y on either side of the zero line. Only the passed series has its line stroked and
 * gets drop lines, error bars, visible-point drawing and entries in the returned list. The point
 * lists of all walked series are kept for a second pass over categories that draws high-low lines
 * and up-down bars across them.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Lays out the points of stacked line series and draws their lines, drop lines, high-low lines and up-down bars.
    /// </summary>
    private static ArrayList LayoutBars(RenderContext context, DataSeries2 series, Rectangle rect, float baseY)
    {
        // Each entry is an object[] of series number, category index, pixel location and category
        // axis, added only for points of the passed series whose __n5feceb66ffc86f38d952786c flag
        // is false.
        ArrayList result = new ArrayList();
        ChartModel chart = series.moy();
        // Both series lookups (aqsr) are limited to these two kinds, so only stacked line series
        // take part in stacking and in the per-category pass.
        ArgumentKind[] stackKinds = new ArgumentKind[2];
        stackKinds[0] = ArgumentKind.LineStacked;
        stackKinds[1] = ArgumentKind.LineMarkersStacked;
        AxisKind axisKind = series.mpr();
        DataSeries allSeries = chart.agdh();
        int seriesCount = allSeries.Count;
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // AxisKind.Primary uses one axis pair and category list; every other axis kind uses the
        // secondary getters.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.agdc();
            valueAxis = chart.agdj();
            categories = ListHelper.hle((IList)chart.agdh().aqsq(), series.moy().__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.agdd();
            valueAxis = chart.agdk();
            categories = ListHelper.hle((IList)chart.agdh().aqss(), series.moy().__n7a61b53701befdae0eeeffae());
        }

        // zeroY is the pixel row of value 0, with max and min read through the same accessors
        // stored below as categoryMax and categoryMin. With min -50, max 150, rect.Y 0 and height
        // 200, the else branch gives 150 and the flagged branch gives 200 - 150 = 50.
        float zeroY = 0f;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroY = rect.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        }
        else
        {
            zeroY = rect.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        }

        bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        LabelFormat dropLineFormat = series.mpj();
        LabelFormat highLowFormat = series.mpk();
        BandModel upBars = series.mpm();
        BandModel downBars = series.mpn();
        int categoryCount = categories.Count;
        ValueRange categoryRange = categoryAxis.__n86e50149658661312a9e0b35();
        int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // With the category axis flag or the chart flag set, one extra slot is added so each point
        // can sit in the middle of its slot (see the half-slot shift below). Otherwise the count
        // is kept at 1 or more so slotWidth stays finite.
        int slotCount = 0;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = ScaleMath.axdc(categoryRange, categoryMax, categoryMin, series.moy().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = ScaleMath.axdc(categoryRange, categoryMax, categoryMin, series.moy().__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a width of 400 over 8 slots gives 50 px per slot.
        double slotWidth = (double)rect.Width / (double)slotCount;
        float barWidth = 0f;
        ArrayList seriesPoints = new ArrayList();
        ArrayList visiblePoints = new ArrayList();
        // The summing loops treat the first precedingCount entries of this list as the series
        // stacked below current, so this order must agree with the count from aqsr(current, ...).
        IList stackedSeries = allSeries.aqsr(axisKind, stackKinds);
        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)stackedSeries[seriesIndex];
            // When chart.agdw() is true, only the passed series is laid out and nothing is stacked
            // into the per-category pass from other series.
            if (chart.agdw() && !current.Equals(series))
            {
                continue;
            }
            // Other series are needed only for up-down bars or high-low lines, the two flags
            // tested in the per-category pass at the end.
            if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
            {
                continue;
            }

            // precedingCount tells how many earlier stacked series contribute to this series'
            // running total.
            int precedingCount = allSeries.aqsr(current, axisKind, stackKinds);
            int seriesNumber = current.mpu();
            Pen pen = null;
            ArrayList points = new ArrayList();
            // A missing point adds a null, so the per-category pass, which reads points[index],
            // sees a gap for this category and skips it.
            for (int index = 0; index < categoryCount; index++)
            {
                DataPoint3 point = current.mpg().opl(index);
                if (point == null)
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                // The pen is rebuilt from each point's own value and the previous one is disposed.
                // The last pen survives the loop to stroke the line and is disposed after it.
                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = GraphicsHelper.xir(point.xkj());
                // Category entries must be integer text, because int.Parse throws on anything
                // else. The parsed value is mapped through the axis range and then turned into a
                // slot index counted from categoryMin.
                int column = int.Parse(categories[index].ToString());
                column = ScaleMath.axda(categoryRange, column, series.moy().__n7a61b53701befdae0eeeffae());
                int slot = ScaleMath.axdc(categoryRange, column, categoryMin, series.moy().__n7a61b53701befdae0eeeffae());
                float offset = (float)(slotWidth * slot);
                // barWidth is overwritten for each point, so the up-down bars use the width from
                // the last non-null point of the last walked series.
                barWidth = (float)(slotWidth * ScaleMath.axdc(categoryRange, ScaleMath.axda(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), column, series.moy().__n7a61b53701befdae0eeeffae()), column, series.moy().__n7a61b53701befdae0eeeffae()));
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x = 0f;
                // When the category axis flag is set, x is measured back from the right edge
                // instead of forward from the left.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    x = rect.X + offset;
                }
                else
                {
                    x = rect.X + rect.Width - offset;
                }

                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                // A value of zero or more adds only the positive values below it, and a negative
                // value adds only the non-positive ones, so total always has the same sign as
                // value. For example, with 3 and -2 below, 5 gives 8 and -4 gives -6.
                if (value >= 0d)
                {
                    for (int other = 0; other < precedingCount; other++)
                    {
                        DataPoint3 below = ((DataSeries2)stackedSeries[other]).mpg().opl(index);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d)
                            {
                                total += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < precedingCount; other++)
                    {
                        DataPoint3 below = ((DataSeries2)stackedSeries[other]).mpg().opl(index);
                        if (below != null)
                        {
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue <= 0d)
                            {
                                total += belowValue;
                            }
                        }
                    }
                }

                // y is only a pixel distance. For example, a total of 8 on a 0–40 axis with a
                // height of 200 gives 40 px. Its direction from zeroY is set later from the sign
                // of value.
                float y = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                AxisScale2 errorBars = series.mpa();
                // The error-bar origin starts on the zero line and is moved by y in the same
                // direction the point itself will move. Both bar lengths use the same
                // value-to-pixel scale as y.
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden)
                {
                    PointF origin = new PointF((float)x, zeroY);
                    double minusError = 0d;
                    double plusError = 0d;
                    float minusLength = 0f;
                    float plusLength = 0f;
                    if (!point.__n5feceb66ffc86f38d952786c())
                    {
                        switch (errorBars.__ne7f6c011776e8db7cd330b54())
                        {
                            case LabelMode.Custom:
                                // Custom error amounts are read per category index and fall back
                                // to 0 when a list is shorter than index + 1. Any other mode
                                // leaves both amounts at 0.
                                minusError = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index ? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                                plusError = errorBars.__nef2d127de37b942baad06145().Count > index ? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[index]) : 0d;
                                break;
                            case LabelMode.Fixed:
                                minusError = errorBars.__nd4735e3a265e16eee03f5971();
                                plusError = minusError;
                                break;
                            case LabelMode.Percent:
                                // The percentage is taken of the point's own value, not the
                                // stacked total. For example, 10 percent of -30 gives 3 in both
                                // directions.
                                minusError = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                                plusError = minusError;
                                break;
                        }
                        minusLength = (float)minusError / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                        plusLength = (float)plusError / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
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
                    }
                    // Error bars are built for every walked series but drawn only for the passed
                    // series.
                    if (current.Equals(series) && !point.__n5feceb66ffc86f38d952786c())
                    {
                        errorBars.axdx(origin, minusLength, plusLength);
                    }
                }

                // The flag on the value axis flips which side of zeroY positive values go,
                // matching the two formulas used for zeroY.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value < 0d)
                    {
                        y = zeroY - y;
                    }
                    else
                    {
                        y = zeroY + y;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        y = zeroY + y;
                    }
                    else
                    {
                        y = zeroY - y;
                    }
                }

                PointF location = new PointF(x, y);
                // After the first point, each location goes through InsertSorted together with the
                // category axis flag.
                if (points.Count != 0)
                {
                    InsertSorted(location, points, categoryAxis.__n2c624232cdd221771294dfbb());
                }
                else
                {
                    points.Add(location);
                }
                if (!current.Equals(series))
                {
                    continue;
                }
                // Drop lines run down to the caller's baseY, not to zeroY.
                if (showDropLines)
                {
                    GraphicsHelper.xiq(context, x, y, x, baseY, dropLineFormat);
                }
                visiblePoints.Add(location);
                if (!point.__n5feceb66ffc86f38d952786c())
                {
                    result.Add(new object[]
                    {
                        seriesNumber,
                        index,
                        location,
                        categoryAxis
                    });
                }
            }

            // A series with no non-null points still gets a line pen from its series-level
            // setting.
            if (current.Equals(series))
            {
                if (pen == null)
                {
                    pen = GraphicsHelper.xir(current.mpc());
                }
                StrokeTrack(context, current, (IList)points, pen, rect);
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            // seriesPoints keeps one list per walked series, in stackedSeries order, for the
            // per-category pass.
            seriesPoints.Add(points);
        }

        for (int index = 0; index < categoryCount; index++)
        {
            // In screen coordinates, top ends up as the largest Y and bottom as the smallest. For
            // example, Y values 120, 80 and 150 give top 150 and bottom 80. hasSecond requires at
            // least two non-null points.
            bool hasFirst = false;
            bool hasSecond = false;
            float top = 0f;
            float bottom = 0f;
            float x = 0f;
            bool hasStart = false;
            bool hasEnd = false;
            float startY = 0f;
            float endY = 0f;
            for (int seriesRow = 0; seriesRow < seriesPoints.Count; seriesRow++)
            {
                ArrayList points = (ArrayList)seriesPoints[seriesRow];
                if (points.Count <= index || points[index] == null)
                {
                    continue;
                }
                PointF point = (PointF)points[index];
                x = point.X;
                if (!hasFirst)
                {
                    top = point.Y;
                    hasFirst = true;
                }
                else if (hasSecond)
                {
                    if (top < point.Y)
                    {
                        top = point.Y;
                    }
                    if (bottom > point.Y)
                    {
                        bottom = point.Y;
                    }
                }
                else if (top < point.Y)
                {
                    bottom = top;
                    top = point.Y;
                    hasSecond = true;
                }
                else
                {
                    bottom = point.Y;
                    hasSecond = true;
                }

                // Open comes from the first collected list and close from the last one.
                if (seriesRow == 0)
                {
                    startY = point.Y;
                    hasStart = true;
                }
                else if (seriesRow == seriesPoints.Count - 1)
                {
                    endY = point.Y;
                    hasEnd = true;
                }
            }

            // x, top and bottom are passed by ref, so the line is drawn with whatever values
            // IsWithinBounds leaves in them.
            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasFirst && hasSecond && IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), rect, ref x, ref top, ref x, ref bottom))
            {
                GraphicsHelper.xiq(context, x, top, x, bottom, highLowFormat);
            }

            if (series.__n6f4b6612125fb3a0daecd279() && hasStart && hasEnd)
            {
                // gapRatio is a percentage turned into a fraction. For example, barWidth 50 with a
                // gap of 150 gives 50 / 2.5 = 20 px, truncated to an int.
                int barSize = (int)(barWidth / (1f + gapRatio));
                RectangleF bounds = default(RectangleF);
                // When close is at or below open on screen, the down-bar style is used, and equal
                // values give a zero-height down bar. Otherwise the up-bar style is used and the
                // bar spans from close to open.
                if (startY <= endY)
                {
                    bounds.Width = (float)barSize;
                    bounds.Height = endY - startY;
                    bounds.X = x - bounds.Width / 2f;
                    bounds.Y = startY;
                    DrawFilledRegion(context, downBars, bounds);
                }
                else
                {
                    bounds.Width = (float)barSize;
                    bounds.Height = startY - endY;
                    bounds.X = x - bounds.Width / 2f;
                    bounds.Y = endY;
                    DrawFilledRegion(context, upBars, bounds);
                }
            }
        }

        // Visible points of the passed series are drawn after all lines and bars, with gaps kept
        // as nulls.
        DrawVisiblePoints(context, series, (IList)visiblePoints, rect);
        return result;
    }
}
