/*
 * Draws one series of points as ellipses and adjusts a chart's axis ranges so those ellipses fit.
 * All members are static and share no state. LayoutTicks maps each point's x and y values into
 * pixels inside the bounds, passes error-bar lengths to the series' Labels objects and draws each
 * ellipse through DrawBubble. Ellipse radii are scaled against GetMaxBubbleSize, the largest size
 * across the chart's qualifying series. DrawAxis reads the first series' axes and widens automatic
 * limits until the data plus a padding of one eighth of the shorter bounds side fits. It may
 * double the major unit, rebuild the tick list with GetTickOrigin, then write results back and
 * have AxisPainter remeasure.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields, so each call depends only on its arguments and the objects they reach.
/// </summary>
internal struct AxisPainter2 {
    /// <summary>
    /// Here originY is the pixel row where crossValue sits, and count caps how many point indexes
    /// are visited. Returns one object[4] per drawn point: the series index from afim, the point
    /// index, the centre PointF and the x AxisRange.
    /// </summary>
    internal static ArrayList LayoutTicks(RenderContext3 context, CellFormat4 format, Rectangle bounds, float originY, double crossValue, int count) {
        // The GraphicsState taken here is handed back to the context after the loop; no return
        // sits between, and skipped points only continue.
        GraphicsState savedState = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(bounds);
        TextMetrics metrics = format.afht();
        Orientation3 orientation = format.afik();
        AxisRange xAxis;
        AxisRange yAxis;
        // When the orientation is 1, the axis pair comes from __n3fdba35f04dc8c462986c992 and
        // ajmu, the same pair DrawAxis reads.
        if (orientation != (Orientation3)1) {
            xAxis = metrics.ajmo();
            yAxis = metrics.ajmv();
        } else {
            xAxis = metrics.__n3fdba35f04dc8c462986c992();
            yAxis = metrics.ajmu();
        }
        ChartSheet chart = metrics.ajms();
        // When the axis flag __ne7f6c011776e8db7cd330b54 is set, the limits and crossValue pass
        // through apyh, and the pixel arithmetic below works on those results.
        double yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.apyh(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
        double yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.apyh(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
        if (yAxis.__ne7f6c011776e8db7cd330b54()) {
            crossValue = yAxis.apyh(crossValue);
        }
        double xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.apyh(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
        double xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.apyh(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();
        if (xAxis.__ne7f6c011776e8db7cd330b54()) {
            xAxis.apyh(xAxis.__n8527a891e224136950ff32ca());
        } else {
            xAxis.__n8527a891e224136950ff32ca();
        }

        ArrayList result = new ArrayList();
        double xScale = bounds.Width / (xMax - xMin);
        double maxBubbleSize = GetMaxBubbleSize(chart, yMin, yMax, xMin, xMax);
        int seriesIndex = format.afim();
        SeriesList points = format.afib();
        for (int index = 0; index < count; index++) {
            CellStyle point = points.gzj(index);
            // Null points are dropped, as are points with either flag set; they produce no entry
            // and no drawing.
            if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e()) {
                continue;
            }
            // Points outside either range are skipped entirely rather than clipped at the edge.
            if (point.__n8527a891e224136950ff32ca() > yMax || point.__n8527a891e224136950ff32ca() < yMin
                || point.__n9f14025af0065b30e47e23eb() > xMax || point.__n9f14025af0065b30e47e23eb() < xMin) {
                continue;
            }
            // For example, with bounds.X 10, width 200, xMin 0 and xMax 50, xScale is 4, and an x
            // of 20 gives 80. That is pixel 90, or 130 when __n73475cb40a568e8da8a045ce measures
            // from the right edge.
            double x = (float)xScale * (point.__n9f14025af0065b30e47e23eb() - xMin);
            if (!xAxis.__n73475cb40a568e8da8a045ce()) {
                x = bounds.X + x;
            } else {
                x = bounds.X + bounds.Width - x;
            }

            double y = originY;
            double yValue = point.__n8527a891e224136950ff32ca();
            // Signed pixel distance from the crossing line. With yMin 0, yMax 100, height 300,
            // crossValue 0 and a value of 25, the offset is 75, so the centre sits at originY - 75
            // unless the axis flag flips it.
            double offset = (yValue - crossValue) / (yMax - yMin) * bounds.Height;
            Labels xBars = format.afhw();
            // barOrigin receives the same vertical shift as y further down, so both error bars and
            // the ellipse share one centre.
            PointF barOrigin = new PointF((float)x, originY);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (yAxis.__n73475cb40a568e8da8a045ce()) {
                barOrigin.Y += (float)offset;
            } else {
                barOrigin.Y -= (float)offset;
            }
            if (xBars != null) {
                // Case 0 reads per-point plus and minus values from two lists and uses 0 where a
                // list is shorter than the index. Case 1 uses one fixed value on both sides. Case
                // 2 uses that value as a percentage of the point's absolute x.
                switch (xBars.__ne7f6c011776e8db7cd330b54()) {
                    case (LabelPosition)0:
                        plus = xBars.__n4b227777d4dd1fc61c6f884f().Count > index ? xBars.wts(xBars.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                        minus = xBars.__nef2d127de37b942baad06145().Count > index ? xBars.wts(xBars.__nef2d127de37b942baad06145()[index]) : 0d;
                        break;
                    case (LabelPosition)1:
                        plus = xBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case (LabelPosition)2:
                        // For example, a setting of 10 on a point at x = -40 gives 4 units each
                        // way.
                        plus = xBars.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n9f14025af0065b30e47e23eb()) / 100d;
                        minus = plus;
                        break;
                }
                // Axis units become pixels at the x scale; with a range of 50 over 200 pixels, 4
                // units gives 16 pixels.
                plusLength = (float)(plus / (xMax - xMin) * bounds.Width);
                minusLength = (float)(minus / (xMax - xMin) * bounds.Width);
                xBars.wts(barOrigin, plusLength, minusLength);
            }

            Labels yBars = format.afhv();
            plus = 0d;
            minus = 0d;
            plusLength = 0f;
            minusLength = 0f;
            if (yBars != null) {
                switch (yBars.__ne7f6c011776e8db7cd330b54()) {
                    case (LabelPosition)0:
                        plus = yBars.__n4b227777d4dd1fc61c6f884f().Count > index ? yBars.wts(yBars.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                        minus = yBars.__nef2d127de37b942baad06145().Count > index ? yBars.wts(yBars.__nef2d127de37b942baad06145()[index]) : 0d;
                        break;
                    case (LabelPosition)1:
                        plus = yBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case (LabelPosition)2:
                        plus = yBars.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n8527a891e224136950ff32ca()) / 100d;
                        minus = plus;
                        break;
                }
                // Vertical bar lengths use the y range and the bounds height, so 5 units over a
                // range of 100 and a height of 300 gives 15 pixels.
                plusLength = (float)plus / (float)(yMax - yMin) * bounds.Height;
                minusLength = (float)minus / (float)(yMax - yMin) * bounds.Height;
                yBars.wts(barOrigin, plusLength, minusLength);
            }
            if (yAxis.__n73475cb40a568e8da8a045ce()) {
                y += offset;
            } else {
                y -= offset;
            }

            PointF center = new PointF((float)x, (float)y);
            float bubbleWidth = 0f;
            // The size unit passed in is one eighth of the shorter bounds side, truncated to int.
            // A false result means nothing was drawn, so the point gets no entry and its apvg is
            // left untouched.
            if (!DrawBubble(context, center, format, point, maxBubbleSize, (int)GetShortSide(bounds), ref bubbleWidth)) {
                continue;
            }
            object[] entry = new object[4];
            entry[0] = (object)seriesIndex;
            entry[1] = (object)index;
            entry[2] = (object)center;
            entry[3] = xAxis;
            // Records the drawn ellipse width on the point, and only for points that produced an
            // entry.
            point.apvg = bubbleWidth;
            result.Add((object)entry);
        }
        context.__n5feceb66ffc86f38d952786c(savedState);
        return result;
    }

    /// <summary>
    /// Returns false without drawing when the size is zero, or when it is negative and the format
    /// does not allow negatives. Otherwise it draws and sets width to the ellipse's diameter.
    /// </summary>
    private static bool DrawBubble(RenderContext3 context, PointF center, CellFormat4 format, CellStyle point, double maxSize, int shortSide, ref float width) {
        double size = point.__n9400f1b21cb527d7fa3d3eab();
        // The format value is a percentage; 100 leaves the computed radius unchanged.
        float scale = format.__n9f14025af0065b30e47e23eb() / 100f;
        MarkerStyle2 sizeMode = format.__n7a61b53701befdae0eeeffae();
        bool showNegative = format.__n76a50887d8f1c2e930175542();
        if (size == 0d) {
            return false;
        }
        // With the flag set, a negative size is drawn by its magnitude; the sign still picks the
        // fill branch below.
        if (showNegative) {
            size = Math.Abs(size);
        } else if (size < 0d) {
            return false;
        }
        double ratio = 0d;
        double radius;
        // Both modes give the largest size a radius equal to shortSide. With shortSide 40, maxSize
        // 10 and size 5, mode non-zero makes the diameter track size, giving radius 20. Mode 0
        // makes the area track size, giving radius sqrt(5 * π * 1600 / 10 / π), about 28.3.
        if ((int)sizeMode != 0) {
            ratio = 2 * shortSide / maxSize;
            radius = size * ratio / 2d;
        } else {
            ratio = Math.PI * Math.Pow((double)shortSide, 2d) / maxSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        radius *= scale;
        RectangleF ellipseBounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)MathUtil.adhd(2f * (float)radius), (float)MathUtil.adhd(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(ellipseBounds);
        // Only when that member's first accessor is non-zero is there any fill. Positive original
        // sizes go through the point's own fill with the path, and negative ones get a plain white
        // fill of the bounds.
        if ((int)point.__nd4735e3a265e16eee03f5971().__n4b227777d4dd1fc61c6f884f() != 0) {
            if (point.__n9400f1b21cb527d7fa3d3eab() > 0d) {
                point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(path);
            } else {
                context.__n5feceb66ffc86f38d952786c((Brush)new SolidBrush(Color.White), ellipseBounds);
            }
        }
        // The outline drawn from apvq runs for every ellipse that reaches this point, filled or
        // not.
        point.apvq().__n5feceb66ffc86f38d952786c(path);
        width = ellipseBounds.Width;
        return true;
    }

    /// <summary>
    /// Scans every series of the chart, not only the one being laid out, so ellipses in different
    /// series share one scale. Only series whose kind is 12 or 13 count, and the result stays 0
    /// when no point qualifies.
    /// </summary>
    private static double GetMaxBubbleSize(ChartSheet chart, double yMin, double yMax, double xMin, double xMax) {
        double maxSize = 0d;
        for (int seriesIndex = 0; seriesIndex < chart.Count; seriesIndex++) {
            CellFormat4 series = chart.oay(seriesIndex);
            bool showNegative = series.__n76a50887d8f1c2e930175542();
            if (series.__n8527a891e224136950ff32ca() != (TokenKind3)12 && series.__n8527a891e224136950ff32ca() != (TokenKind3)13) {
                continue;
            }
            SeriesList points = series.afib();
            for (int index = 0; index < points.Count; index++) {
                CellStyle point = points.gzj(index);
                if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                    continue;
                }
                double size = point.__n9400f1b21cb527d7fa3d3eab();
                // Without the series flag, negative sizes cannot raise the maximum above its
                // starting 0.
                if (showNegative) {
                    size = Math.Abs(size);
                }
                if (maxSize < size) {
                    maxSize = size;
                }
            }
        }
        return maxSize;
    }

    /// <summary>
    /// Returns one eighth of the shorter side, not the side itself: 400 by 300 gives 37.5.
    /// </summary>
    internal static float GetShortSide(Rectangle rect) {
        RectangleF bounds = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        return GetMarginUnit(bounds);
    }

    internal static float GetMarginUnit(RectangleF rect) {
        float shortSide = rect.Width > rect.Height ? rect.Height : rect.Width;
        return shortSide / 8f;
    }

    /// <summary>
    /// Reads both axes from the first series only. Each auto flag decides whether that axis
    /// property may be rewritten; properties whose flag is false keep their values even when ticks
    /// change.
    /// </summary>
    internal static void DrawAxis(RenderContext3 context, ChartSheet chart, Rectangle bounds, int count, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY) {
        TextMetrics metrics = chart.oay(0).afht();
        AxisRange xAxis = metrics.__n3fdba35f04dc8c462986c992();
        AxisRange yAxis = metrics.ajmu();
        double yMin = yAxis.__nf5ca38f748a1d6eaf726b8a4();
        double yMax = yAxis.__nb17ef6d19c7a5b1ee83b907c();
        double yMajor = yAxis.__n8527a891e224136950ff32ca();
        double xMin = xAxis.__nf5ca38f748a1d6eaf726b8a4();
        double xMax = xAxis.__nb17ef6d19c7a5b1ee83b907c();
        double xMajor = xAxis.__n8527a891e224136950ff32ca();
        // Seeds the data extremes at half the range so that, if ComputeDataBounds finds no points,
        // the padding tests still have values to compare.
        double dataMaxX = (xMax - xMin) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2d;
        double dataMinY = dataMaxY;
        ComputeDataBounds(chart, count, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
        // The padding in pixels is turned into axis units per direction. For a 400 by 300 bounds
        // and an x range of 0 to 100, it is 37.5 pixels, or 9.375 units.
        double margin = GetShortSide(bounds);
        double xMargin = margin * (xMax - xMin) / bounds.Width;
        double yMargin = margin * (yMax - yMin) / bounds.Height;

        // The whole vertical adjustment is skipped when the axis flag __ne7f6c011776e8db7cd330b54
        // is set.
        if (!yAxis.__ne7f6c011776e8db7cd330b54()) {
            ArrayList yTicks = yAxis.apxn;
            bool yChanged = false;
            // The tick list holds the maximum at index 0 and the minimum at the end. A widened
            // minimum is appended, a widened maximum goes in at the front, and the padding is
            // recomputed against the new range before the next test.
            if (autoMinY && dataMinY - yMargin <= yMin) {
                yMin = MathUtil.adhh(yMin, yMajor);
                yTicks.Add((object)yMin);
                yMargin = margin * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            if (autoMaxY && dataMaxY + yMargin >= yMax) {
                yMax = MathUtil.adhc(yMax, yMajor);
                yTicks.Insert(0, (object)yMax);
                yMargin = margin * (yMax - yMin) / bounds.Height;
                yChanged = true;
            }
            // With more than 11 ticks, the major unit is doubled only if the padded data comes
            // within 0.35 of a major step of either end tick. With a major of 10, that threshold
            // is 3.5 and the new step is 20.
            if (autoMajorY && yAxis.apxn.Count > 11) {
                double threshold = yMajor * 0.35;
                if (dataMinY - yMargin - (double)yTicks[yTicks.Count - 1] < threshold || (double)yTicks[0] - (dataMaxY + yMargin) < threshold) {
                    yChanged = true;
                    yMajor *= 2d;
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    double step = yMajor;
                    int digits = MathUtil.adhg(step);
                    yTicks.Clear();
                    // Mode 1 steps down from the top tick, mode 2 steps up from the bottom tick
                    // and then reverses, and mode 3 steps out in both directions from 0. Each way
                    // the rebuilt list keeps the maximum first.
                    int mode = GetTickOrigin(autoMaxY, autoMinY, first, last);
                    if (mode == 1) {
                        double value = first;
                        while (value > last || MathUtil.adhh(last, value) < step) {
                            value = MathUtil.adhc(value, digits);
                            yTicks.Add((object)value);
                            value -= step;
                        }
                    } else if (mode == 2) {
                        double value = last;
                        while (value <= first || MathUtil.adhh(value, first) < step) {
                            value = MathUtil.adhc(value, digits);
                            yTicks.Add((object)value);
                            value += step;
                        }
                        yTicks.Reverse();
                    } else {
                        double value = 0d;
                        while (value <= first || MathUtil.adhh(value, first) < step) {
                            value = MathUtil.adhc(value, digits);
                            yTicks.Add((object)value);
                            value += step;
                        }
                        // After reversal the upward ticks from 0 run from top down to 0, so
                        // appending from -step keeps the list in descending order.
                        yTicks.Reverse();
                        value = -step;
                        while (value > last || MathUtil.adhh(last, value) < step) {
                            value = MathUtil.adhc(value, digits);
                            yTicks.Add((object)value);
                            value -= step;
                        }
                    }
                }
            }
            if (yChanged) {
                // The limits, major unit and minor unit are written only when at least two ticks
                // exist; the minor unit is one fifth of the possibly doubled major unit.
                if (yTicks.Count >= 2) {
                    if (autoMaxY) {
                        yAxis.apyj((double)yTicks[0]);
                    }
                    if (autoMinY) {
                        yAxis.__nef2d127de37b942baad06145((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoMajorY) {
                        yAxis.apyd(yMajor);
                    }
                    if (autoMinorY) {
                        yAxis.__ne7f6c011776e8db7cd330b54(yMajor / 5d);
                    }
                }
                // Runs whenever anything changed, even when too few ticks existed for the values
                // above to be written.
                AxisPainter.MeasureRadialLabels(context, yAxis, chart.oay(0), false);
            }
        }

        // Returning here leaves the horizontal axis unadjusted and skips the ComputeCellSize call
        // at the end.
        if (xAxis.__ne7f6c011776e8db7cd330b54()) {
            return;
        }
        ArrayList xTicks = xAxis.apxn;
        bool xChanged = false;
        if (autoMinX && dataMinX - xMargin <= xMin) {
            xMin = MathUtil.adhh(xMin, xMajor);
            xTicks.Add((object)xMin);
            xMargin = margin * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        if (autoMaxX && dataMaxX + xMargin >= xMax) {
            xMax = MathUtil.adhc(xMax, xMajor);
            xTicks.Insert(0, (object)xMax);
            xMargin = margin * (xMax - xMin) / bounds.Width;
            xChanged = true;
        }
        // Adds one more major step below the minimum when the padded data already fills most of
        // the span from the padded maximum down to the axis minimum. With xMin 0, padded maximum
        // 100 and padded minimum 3, the ratio is 97/100, above the threshold, so -xMajor becomes
        // the new minimum.
        if (autoMinX) {
            int digits = MathUtil.adhg(xMajor);
            if ((dataMinX - xMargin - (dataMaxX + xMargin)) / (xMin - (dataMaxX + xMargin)) > 0.9523809523809523) {
                double value = MathUtil.adhc(xMin - xMajor, digits);
                xTicks.Add((object)value);
                xMin = value;
                xMargin = margin * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // This is the mirror test for the top end. A new value goes to the front so the list stays
        // in descending order.
        if (autoMaxX) {
            int digits = MathUtil.adhg(xMajor);
            if ((dataMaxX + xMargin - (dataMinX - xMargin)) / (xMax - (dataMinX - xMargin)) > 0.9523809523809523) {
                double value = MathUtil.adhc(xMax + xMajor, digits);
                xTicks.Insert(0, (object)value);
                xMax = value;
                xMargin = margin * (xMax - xMin) / bounds.Width;
                xChanged = true;
            }
        }
        // Unlike the vertical axis, the horizontal axis doubles its major unit whenever it has
        // more than 11 ticks, with no gap test.
        if (autoMajorX && xTicks.Count > 11) {
            xChanged = true;
            xMajor *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            double step = xMajor;
            int digits = MathUtil.adhg(step);
            xTicks.Clear();
            int mode = GetTickOrigin(autoMaxX, autoMinX, first, last);
            if (mode == 1) {
                double value = first;
                while (value > last || MathUtil.adhh(last, value) < step) {
                    value = MathUtil.adhc(value, digits);
                    xTicks.Add((object)value);
                    value -= step;
                }
            } else if (mode == 2) {
                double value = last;
                while (value <= first || MathUtil.adhh(value, first) < step) {
                    value = MathUtil.adhc(value, digits);
                    xTicks.Add((object)value);
                    value += step;
                }
                xTicks.Reverse();
            } else {
                double value = 0d;
                while (value <= first || MathUtil.adhh(value, first) < step) {
                    value = MathUtil.adhc(value, digits);
                    xTicks.Add((object)value);
                    value += step;
                }
                xTicks.Reverse();
                value = -step;
                while (value > last || MathUtil.adhh(last, value) < step) {
                    value = MathUtil.adhc(value, digits);
                    xTicks.Add((object)value);
                    value -= step;
                }
            }
        }
        if (!xChanged) {
            return;
        }
        if (xTicks.Count >= 2) {
            if (autoMaxX) {
                xAxis.apyj((double)xTicks[0]);
            }
            if (autoMinX) {
                xAxis.__nef2d127de37b942baad06145((double)xTicks[xTicks.Count - 1]);
            }
            if (autoMajorX) {
                xAxis.apyd(xMajor);
            }
            if (autoMinorX) {
                xAxis.__ne7f6c011776e8db7cd330b54(xMajor / 5d);
            }
        }
        // The horizontal axis is remeasured with the same rectangle passed as both bounds
        // arguments.
        AxisPainter.ComputeCellSize(context, xAxis, bounds, bounds, count, false, chart.oay(0));
    }

    /// <summary>
    /// Here max and min are the first and last ticks. It returns 3 when both limits are automatic,
    /// except that a zero top gives 1 and a zero bottom gives 2, with 2 winning if both are zero.
    /// It returns 1 when only the minimum is automatic and 2 otherwise, so a fixed limit stays the
    /// anchor.
    /// </summary>
    private static int GetTickOrigin(bool autoMax, bool autoMin, double max, double min) {
        int mode = 2;
        if (autoMax && autoMin) {
            mode = 3;
            if (max == 0d) {
                mode = 1;
            }
            if (min == 0d) {
                mode = 2;
            }
        } else if (!autoMax && autoMin) {
            mode = 1;
        }
        return mode;
    }

    /// <summary>
    /// Visits indexes 0 through count - 1 in every series. The first qualifying point seeds both
    /// extremes of its direction, and if none qualify the caller's seeded values are left as they
    /// were.
    /// </summary>
    private static void ComputeDataBounds(ChartSheet chart, int count, ref double maxX, ref double minX, ref double maxY, ref double minY) {
        bool hasX = false;
        bool hasY = false;
        for (int seriesIndex = 0; seriesIndex < chart.Count; seriesIndex++) {
            SeriesList points = chart.oay(seriesIndex).afib();
            for (int index = 0; index < count; index++) {
                CellStyle point = points.gzj(index);
                // X extremes ignore points carrying the __n6b86b273ff34fce19d6b804e flag, while y
                // extremes below ignore the __n5feceb66ffc86f38d952786c flag, so a point can count
                // in one direction and not the other.
                if (point != null && !point.__n6b86b273ff34fce19d6b804e()) {
                    if (!hasX) {
                        maxX = point.__n9f14025af0065b30e47e23eb();
                        minX = maxX;
                        hasX = true;
                    } else {
                        if (point.__n9f14025af0065b30e47e23eb() > maxX) {
                            maxX = point.__n9f14025af0065b30e47e23eb();
                        }
                        if (point.__n9f14025af0065b30e47e23eb() < minX) {
                            minX = point.__n9f14025af0065b30e47e23eb();
                        }
                    }
                }
                if (point != null && !point.__n5feceb66ffc86f38d952786c()) {
                    if (!hasY) {
                        maxY = point.__n8527a891e224136950ff32ca();
                        minY = maxY;
                        hasY = true;
                    } else {
                        if (point.__n8527a891e224136950ff32ca() > maxY) {
                            maxY = point.__n8527a891e224136950ff32ca();
                        }
                        if (point.__n8527a891e224136950ff32ca() < minY) {
                            minY = point.__n8527a891e224136950ff32ca();
                        }
                    }
                }
            }
        }
    }
}
