/*
 * Lays out and draws one chart series as circles, each sized by a per-point value. The main
 * drawing method maps each point to pixels inside the bounds, places its X and Y error bars, and
 * draws its circle through DrawBubble. It returns one record per drawn point. DrawBubble sizes
 * circles against the largest size in the chart, found by GetMaxBubbleSize, so circles in every
 * qualifying series share one scale. A second entry point widens automatic axis ranges and may
 * double their tick spacing so that circles near an edge still fit, then redraws the changed axes.
 */
namespace Spire.Presentation
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds only static helpers with no instance state; the one value the drawing passes share is
    /// the maximum radius, which both ᜀ overloads derive from the plot bounds.
    /// </summary>
    internal struct spr⃯
    {
        /// <summary>
        /// Draws every visible point of the series and returns a list of object[4] records (series
        /// index, point index, center, X axis). Points that are null, flagged by ᜁ() or ᜎ(),
        /// outside either axis range, or rejected by DrawBubble get no record.
        /// </summary>
        internal static ArrayList ᜀ(alt graphics, sprẼ series, Rectangle bounds, float baseline, double axisOrigin, int pointCount)
        {
            // The state saved here is restored just before returning, so whatever ᜆ() and
            // ᜃ(bounds) change on the graphics does not reach later drawing.
            GraphicsState gstate = graphics.ᜄ();
            graphics.ᜆ();
            graphics.ᜃ(bounds);
            bgf chart = series.ᜪ();
            djc axisGroup = series.ᝁ();
            yd xAxis;
            yd yAxis;
            // The series' axis group picks the axis pair: djc.ᜀ uses wbe/ᜰ, any other value uses
            // ᜱ/ᜤ.
            if (axisGroup == djc.ᜀ)
            {
                xAxis = chart.wbe();
                yAxis = chart.ᜰ();
            }
            else
            {
                xAxis = chart.ᜱ();
                yAxis = chart.ᜤ();
            }
            sprᩮ seriesList = chart.ᜨ();
            // When the axis ᜋ() flag is set, the limits pass through ᜅ, and axisOrigin gets the
            // same treatment so that offsets measured from it stay in the same space as the
            // limits.
            double yMinValue = yAxis.ᜋ() ? yAxis.ᜅ(yAxis.__n9ba8e90e2376b82eff7294a5()) : yAxis.__n9ba8e90e2376b82eff7294a5();
            double yMaxValue = yAxis.ᜋ() ? yAxis.ᜅ(yAxis.__n72e339a6c48df2d7f70e5ceb()) : yAxis.__n72e339a6c48df2d7f70e5ceb();
            axisOrigin = yAxis.ᜋ() ? yAxis.ᜅ(axisOrigin) : axisOrigin;
            double xMinValue = xAxis.ᜋ() ? xAxis.ᜅ(xAxis.__n9ba8e90e2376b82eff7294a5()) : xAxis.__n9ba8e90e2376b82eff7294a5();
            double xMaxValue = xAxis.ᜋ() ? xAxis.ᜅ(xAxis.__n72e339a6c48df2d7f70e5ceb()) : xAxis.__n72e339a6c48df2d7f70e5ceb();
            if (xAxis.ᜋ())
            {
                xAxis.ᜅ(xAxis.ᜇ());
            }
            else
            {
                xAxis.ᜇ();
            }
            ArrayList list = new ArrayList();
            // Gives pixels per X unit. For example, a width of 400 and an X range of 0..10 give
            // 40.
            double scaleX = bounds.Width / (xMaxValue - xMinValue);
            // Scanned over the whole chart's series list rather than this series, so that equal
            // sizes give equal circles across series.
            double maxBubbleSize = GetMaxBubbleSize(seriesList, yMinValue, yMaxValue, xMinValue, xMaxValue);
            int seriesIndex = series.dtu();
            ArrayList skippedPoints = new ArrayList();
            hr itemGroup = series.ᜏ();
            for (int index = 0; index < pointCount; index++)
            {
                afw item = itemGroup.ᜁ(index);
                if (item == null || item.ᜁ() || item.ᜎ())
                {
                    skippedPoints.Add(null);
                    continue;
                }
                // Out-of-range points are dropped silently; unlike skipped points, they add
                // nothing to skippedPoints.
                if (item.__n8e460346e8391531988bbcb9() > yMaxValue || item.__n8e460346e8391531988bbcb9() < yMinValue)
                {
                    continue;
                }
                if (item.ᜌ() > xMaxValue || item.ᜌ() < xMinValue)
                {
                    continue;
                }
                // Example: with X = 2.5, xMin = 0 and scale 40, the offset is 100 px. That gives
                // bounds.X + 100 normally, or bounds.X + bounds.Width - 100 when xAxis.ᜎ() mirrors
                // the axis.
                double xOffset = (float) scaleX * (item.ᜌ() - xMinValue);
                if (!xAxis.ᜎ())
                {
                    xOffset = bounds.X + xOffset;
                }
                else
                {
                    xOffset = bounds.X + bounds.Width - xOffset;
                }
                double yPosition = baseline;
                double yValue = item.__n8e460346e8391531988bbcb9();
                // Measured from axisOrigin rather than yMin, so baseline must be the pixel row of
                // the origin. Example: origin 0, value 5, range 0..10 and height 300 give 150 px
                // above baseline, or below it when yAxis.ᜎ() is set.
                double yOffset = (yValue - axisOrigin) / (yMaxValue - yMinValue) * bounds.Height;
                sprᲁ xErrorBars = series.dto();
                PointF errorBarPoint = new PointF((float) xOffset, baseline);
                // The error bar's anchor point is moved to the bubble's Y for both error bar kinds.
                if (yAxis.ᜎ())
                {
                    errorBarPoint.Y += (float) yOffset;
                }
                else
                {
                    errorBarPoint.Y -= (float) yOffset;
                }
                double plusValue = 0.0;
                double minusValue = 0.0;
                float plusLength = 0f;
                float minusLength = 0f;
                // The X error bars are placed only when the series has them; an error bar kind not
                // matched below leaves both lengths at zero.
                if (xErrorBars != null)
                {
                    switch (xErrorBars.ᜇ())
                    {
                        // Per-point values are read by index from ᜅ() for the plus side and ᜊ()
                        // for the minus side, and an index past a list's end gives 0. When a
                        // conversion throws, the exception goes to sprὲ.ᜀ and customValue keeps
                        // its previous value, so a failed minus read repeats the plus value.
                        case hn.ᜀ:
                        {
                            double customValue = 0.0;
                            try
                            {
                                customValue = xErrorBars.ᜅ().Count <= index ? 0.0 : Convert.ToDouble(xErrorBars.ᜅ()[index]);
                            }
                            catch (Exception exception)
                            {
                                sprὲ.ᜀ(exception);
                            }
                            plusValue = customValue;
                            try
                            {
                                customValue = xErrorBars.ᜊ().Count <= index ? 0.0 : Convert.ToDouble(xErrorBars.ᜊ()[index]);
                            }
                            catch (Exception exception2)
                            {
                                sprὲ.ᜀ(exception2);
                            }
                            minusValue = customValue;
                            break;
                        }
                        // One fixed amount, ᜁ(), is used on both sides.
                        case hn.ᜁ:
                            plusValue = xErrorBars.ᜁ();
                            minusValue = plusValue;
                            break;

                        // The amount is a percentage of the point's absolute X. Example: ᜁ() = 10
                        // and X = -2.5 give 0.25 each way.
                        case hn.ᜂ:
                            plusValue = xErrorBars.ᜁ() * Math.Abs(item.ᜌ()) / 100.0;
                            minusValue = plusValue;
                            break;
                    }
                    // Converts data units to pixels with the same scale as the point. Continuing
                    // the example, 0.25 / 10 * 400 gives 10 px.
                    plusLength = (float) (plusValue / (xMaxValue - xMinValue) * bounds.Width);
                    minusLength = (float) (minusValue / (xMaxValue - xMinValue) * bounds.Width);
                    xErrorBars.ᜀ(errorBarPoint, plusLength, minusLength);
                }
                // The Y error bars repeat the X logic, but measure percentages against the point's
                // Y value and scale by the plot height.
                sprᲁ yErrorBars = series.dtn();
                plusValue = 0.0;
                minusValue = 0.0;
                plusLength = 0f;
                minusLength = 0f;
                if (yErrorBars != null)
                {
                    switch (yErrorBars.ᜇ())
                    {
                        case hn.ᜀ:
                        {
                            double customValue = 0.0;
                            try
                            {
                                customValue = yErrorBars.ᜅ().Count <= index ? 0.0 : Convert.ToDouble(yErrorBars.ᜅ()[index]);
                            }
                            catch (Exception exception3)
                            {
                                sprὲ.ᜀ(exception3);
                            }
                            plusValue = customValue;
                            try
                            {
                                customValue = yErrorBars.ᜊ().Count <= index ? 0.0 : Convert.ToDouble(yErrorBars.ᜊ()[index]);
                            }
                            catch (Exception exception4)
                            {
                                sprὲ.ᜀ(exception4);
                            }
                            minusValue = customValue;
                            break;
                        }
                        case hn.ᜁ:
                            plusValue = yErrorBars.ᜁ();
                            minusValue = plusValue;
                            break;

                        case hn.ᜂ:
                            plusValue = yErrorBars.ᜁ() * Math.Abs(item.__n8e460346e8391531988bbcb9()) / 100.0;
                            minusValue = plusValue;
                            break;
                    }
                    // This arithmetic runs in float, unlike the double used for the X lengths.
                    plusLength = (float) plusValue / (float) (yMaxValue - yMinValue) * bounds.Height;
                    minusLength = (float) minusValue / (float) (yMaxValue - yMinValue) * bounds.Height;
                    yErrorBars.ᜀ(errorBarPoint, plusLength, minusLength);
                }
                // The bubble center is moved only after both error bars are placed; errorBarPoint
                // already carries the same offset.
                if (yAxis.ᜎ())
                {
                    yPosition += yOffset;
                }
                else
                {
                    yPosition -= yOffset;
                }
                PointF center = new PointF((float) xOffset, (float) yPosition);
                // The maximum radius is one eighth of the shorter side of the bounds, truncated to
                // int. Example: 400x300 gives 37.5, which truncates to 37.
                if (!DrawBubble(graphics, center, series, item, maxBubbleSize, (int) ᜀ(bounds)))
                {
                    // A circle that is not drawn, because its size is zero or negative and not
                    // shown, gets no record.
                    continue;
                }
                object[] pointInfo = new object[4];
                pointInfo[0] = seriesIndex;
                pointInfo[1] = index;
                pointInfo[2] = center;
                pointInfo[3] = xAxis;
                list.Add(pointInfo);
            }
            graphics.ᜀ(gstate);
            return list;
        }

        /// <summary>
        /// Returns false, drawing nothing, when the point's size ᜆ() is zero, or when it is
        /// negative and the series' __n31947… flag is off. With the flag on, a negative size is
        /// drawn at its absolute value.
        /// </summary>
        private static bool DrawBubble(alt graphics, PointF center, sprẼ series, afw item, double maxBubbleSize, int maxRadius)
        {
            double dataLabelSize = item.ᜆ();
            // The series percentage scales every radius. For example, 150 gives 1.5.
            float scale = series.__n69c78427b02d2df401a01d7b() / 100f;
            ayj sizeRepresents = series.ᜆ();
            bool showNegative = series.__n31947bfb9e0da96472aaac41();
            if (dataLabelSize == 0.0)
            {
                return false;
            }
            if (showNegative)
            {
                dataLabelSize = Math.Abs(dataLabelSize);
            }
            else if (dataLabelSize < 0.0)
            {
                return false;
            }
            double ratio;
            double radius;
            // With ayj.ᜀ, area is proportional to size: radius = maxRadius * sqrt(size /
            // maxBubbleSize). Example: maxRadius 37, max size 100 and size 25 give 18.5.
            // Otherwise, diameter is proportional to size, so the same numbers give 25 * 0.74 / 2
            // = 9.25.
            if (sizeRepresents == ayj.ᜀ)
            {
                ratio = Math.PI * Math.Pow((double) maxRadius, 2.0) / maxBubbleSize;
                radius = Math.Sqrt(dataLabelSize * ratio / Math.PI);
            }
            else
            {
                // 2 * maxRadius is integer math before it is divided by the double maxBubbleSize.
                ratio = 2 * maxRadius / maxBubbleSize;
                radius = dataLabelSize * ratio / 2.0;
            }
            radius *= scale;
            RectangleF ef = new RectangleF(center.X - ((float) radius), center.Y - ((float) radius), (float) dax.ᜄ(2f * (float) radius), (float) dax.ᜄ(2f * (float) radius));
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(ef);
            // This step runs only when sxu().ᜄ() is nonzero. The raw size is re-read here, so a
            // negative size shown at its absolute value gets a white SolidBrush passed to
            // graphics.ᜀ with the rectangle, instead of the sxu() call with the path.
            if ((int) item.sxu().ᜄ() != 0)
            {
                if (item.ᜆ() > 0.0)
                {
                    item.sxu().ᜀ(path);
                }
                else
                {
                    graphics.ᜀ(new SolidBrush(Color.White), ef);
                }
            }
            // sxv().ᜀ runs for every circle that gets this far, whatever the sign of its size.
            item.sxv().ᜀ(path);
            return true;
        }

        /// <summary>
        /// Finds the largest size across series whose __n19d… value is sprᰈ.ᜌ or sprᰈ.ᜍ. The scan
        /// covers every item in each group, not just pointCount. Only ᜁ() excludes an item here,
        /// not ᜎ().
        /// </summary>
        private static double GetMaxBubbleSize(sprᩮ seriesList, double yMinValue, double yMaxValue, double xMinValue, double xMaxValue)
        {
            // The search starts at 0, so it returns 0 when there is no positive size. Negative
            // sizes count only in series with the __n31947… flag, as absolute values.
            double maxSize = 0.0;
            for (int i = 0; i < seriesList.Count; i++)
            {
                sprẼ series = seriesList.ᜁ(i);
                bool showNegative = series.__n31947bfb9e0da96472aaac41();
                if (series.__n19d038114b8b41930381dd60() != sprᰈ.ᜌ && series.__n19d038114b8b41930381dd60() != sprᰈ.ᜍ)
                {
                    continue;
                }
                hr itemGroup = series.ᜏ();
                for (int index = 0; index < itemGroup.Count; index++)
                {
                    afw item = itemGroup.ᜁ(index);
                    if (item == null || item.ᜁ())
                    {
                        continue;
                    }
                    double size = item.ᜆ();
                    if (showNegative)
                    {
                        size = Math.Abs(size);
                    }
                    if (maxSize < size)
                    {
                        maxSize = size;
                    }
                }
            }
            return maxSize;
        }

        /// <summary>
        /// Widens to float and defers to the RectangleF overload.
        /// </summary>
        internal static float ᜀ(Rectangle bounds)
        {
            RectangleF rect = new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
            return ᜀ(rect);
        }

        /// <summary>
        /// Returns one eighth of the shorter side. For example, 400x300 gives 37.5. The same value
        /// serves as the maximum circle radius and as the edge padding in pixels.
        /// </summary>
        internal static float ᜀ(RectangleF bounds)
        {
            float width;
            if (bounds.Width > bounds.Height)
            {
                width = bounds.Height;
            }
            else
            {
                width = bounds.Width;
            }
            return (width / 8.0f);
        }

        /// <summary>
        /// Widens automatic axis ranges on the primary axes (wbe/ᜰ) so that circles near the edges
        /// fit, and may double the major unit when the ticks grow past 11. It reads the chart from
        /// seriesList.ᜁ(0), so the list must not be empty. The Y axis is handled first, and the X
        /// axis is skipped entirely when xAxis.ᜋ() is set.
        /// </summary>
        internal static void ᜀ(alt graphics, sprᩮ seriesList, Rectangle bounds, int pointCount, bool autoXMajor, bool autoXMinor, bool autoXMax, bool autoXMin, bool autoYMajor, bool autoYMinor, bool autoYMax, bool autoYMin)
        {
            bgf chart = seriesList.ᜁ(0).ᜪ();
            yd xAxis = chart.wbe();
            yd yAxis = chart.ᜰ();
            double yMinValue = yAxis.__n9ba8e90e2376b82eff7294a5();
            double yMaxValue = yAxis.__n72e339a6c48df2d7f70e5ceb();
            double yMajorUnit = yAxis.ᜇ();
            double xMinValue = xAxis.__n9ba8e90e2376b82eff7294a5();
            double xMaxValue = xAxis.__n72e339a6c48df2d7f70e5ceb();
            double xMajorUnit = xAxis.ᜇ();
            // These seeds are half the axis span. They survive only when GetDataRange finds no
            // usable point, because the first point found replaces them.
            double dataMaxX = (xMaxValue - xMinValue) / 2.0;
            double dataMinX = dataMaxX;
            double dataMaxY = (yMaxValue - yMinValue) / 2.0;
            double dataMinY = dataMaxY;
            GetDataRange(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
            // Padding is converted from pixels to axis units. Example: 37.5 px on a range of 10
            // over 400 px gives 0.9375.
            double padding = ᜀ(bounds);
            double xPadding = padding * (xMaxValue - xMinValue) / bounds.Width;
            double yPadding = padding * (yMaxValue - yMinValue) / bounds.Height;
            if (!yAxis.ᜋ())
            {
                // The tick list meb is kept ordered from largest at index 0 to smallest at the
                // end: new minimums are appended, and new maximums are inserted at the front.
                ArrayList yValues = yAxis.meb;
                bool yChanged = false;
                // The minimum is extended when the padded data low edge reaches it. The padding is
                // then recomputed, because the range it was based on has changed.
                if (autoYMin && (dataMinY - yPadding <= yMinValue))
                {
                    yMinValue = dax.ᜁ(yMinValue, yMajorUnit);
                    yValues.Add(yMinValue);
                    yPadding = padding * (yMaxValue - yMinValue) / bounds.Height;
                    yChanged = true;
                }
                if (autoYMax && (dataMaxY + yPadding >= yMaxValue))
                {
                    yMaxValue = dax.ᜀ(yMaxValue, yMajorUnit);
                    yValues.Insert(0, yMaxValue);
                    yPadding = padding * (yMaxValue - yMinValue) / bounds.Height;
                    yChanged = true;
                }
                // With more than 11 ticks, the step doubles only when the padded data comes within
                // 0.35 of a major unit of the outer ticks. The ticks are then rebuilt in the way
                // GetTickMode chooses.
                if (autoYMajor && (yValues.Count > 11))
                {
                    double yTolerance = yMajorUnit * 0.35;
                    if ((dataMinY - yPadding - (double) yValues[yValues.Count - 1] < yTolerance) || ((double) yValues[0] - (dataMaxY + yPadding) < yTolerance))
                    {
                        yChanged = true;
                        yMajorUnit *= 2.0;
                        double yFirst = (double) yValues[0];
                        double yLast = (double) yValues[yValues.Count - 1];
                        double yStep = yMajorUnit;
                        int yDigits = dax.ᜁ(yStep);
                        yValues.Clear();
                        int yMode = GetTickMode(autoYMax, autoYMin, yFirst, yLast);
                        // Mode 1 steps down from the old first tick, and it keeps going until a
                        // tick passes yLast and dax.ᜁ(yLast, tick) is no longer below yStep.
                        if (yMode == 1)
                        {
                            double tick = yFirst;
                            while ((tick > yLast) || (dax.ᜁ(yLast, tick) < yStep))
                            {
                                tick = Math.Round(tick, yDigits);
                                yValues.Add(tick);
                                tick -= yStep;
                            }
                        }
                        else if (yMode == 2)
                        {
                            double tick = yLast;
                            while ((tick <= yFirst) || (dax.ᜁ(tick, yFirst) < yStep))
                            {
                                tick = Math.Round(tick, yDigits);
                                yValues.Add(tick);
                                tick += yStep;
                            }
                            yValues.Reverse();
                        }
                        else
                        {
                            double tick = 0.0;
                            while ((tick <= yFirst) || (dax.ᜁ(tick, yFirst) < yStep))
                            {
                                tick = Math.Round(tick, yDigits);
                                yValues.Add(tick);
                                tick += yStep;
                            }
                            yValues.Reverse();
                            tick = -yStep;
                            while ((tick > yLast) || (dax.ᜁ(yLast, tick) < yStep))
                            {
                                tick = Math.Round(tick, yDigits);
                                yValues.Add(tick);
                                tick -= yStep;
                            }
                        }
                    }
                }
                // New limits and units are written back only for properties marked automatic, and
                // only when at least two ticks exist. The minor unit is a fifth of the major unit;
                // for example, 4 gives 0.8.
                if (yChanged)
                {
                    if (yValues.Count >= 2)
                    {
                        if (autoYMax)
                        {
                            yAxis.ᜁ((double) yValues[0]);
                        }
                        if (autoYMin)
                        {
                            yAxis.ᜀ((double) yValues[yValues.Count - 1]);
                        }
                        if (autoYMajor)
                        {
                            yAxis.ᜆ(yMajorUnit);
                        }
                        if (autoYMinor)
                        {
                            yAxis.ᜈ(yMajorUnit / 5.0);
                        }
                    }
                    // The Y axis is redrawn whenever yChanged is set, even if there were too few
                    // ticks to write back.
                    sprⴅ.ᜁ(graphics, yAxis, seriesList.ᜁ(0), false);
                }
            }
            if (xAxis.ᜋ())
            {
                return;
            }
            ArrayList xValues = xAxis.meb;
            bool xChanged = false;
            // The X axis gets the same edge extension as Y.
            if (autoXMin && (dataMinX - xPadding <= xMinValue))
            {
                xMinValue = dax.ᜁ(xMinValue, xMajorUnit);
                xValues.Add(xMinValue);
                xPadding = padding * (xMaxValue - xMinValue) / bounds.Width;
                xChanged = true;
            }
            if (autoXMax && (dataMaxX + xPadding >= xMaxValue))
            {
                xMaxValue = dax.ᜀ(xMaxValue, xMajorUnit);
                xValues.Insert(0, xMaxValue);
                xPadding = padding * (xMaxValue - xMinValue) / bounds.Width;
                xChanged = true;
            }
            // A further tick is added below when the padded data span, divided by the distance
            // from xMin to the padded high edge, exceeds about 0.952. Example: data 1..9 with
            // padding 0.5 gives -9 / (0.3 - 9.5) ≈ 0.978 for xMin 0.3, which adds a tick. For xMin
            // 0 the ratio is 0.947, which does not.
            if (autoXMin)
            {
                int digits = dax.ᜁ(xMajorUnit);
                if ((dataMinX - xPadding - (dataMaxX + xPadding)) / (xMinValue - (dataMaxX + xPadding)) > 0.95238095238095233)
                {
                    double rounded = Math.Round(xMinValue - xMajorUnit, digits);
                    xValues.Add(rounded);
                    xMinValue = rounded;
                    xPadding = padding * (xMaxValue - xMinValue) / bounds.Width;
                    xChanged = true;
                }
            }
            // This mirrors the previous check for the upper end, inserting the new tick at the
            // front of the list.
            if (autoXMax)
            {
                int digits = dax.ᜁ(xMajorUnit);
                if ((dataMaxX + xPadding - (dataMinX - xPadding)) / (xMaxValue - (dataMinX - xPadding)) > 0.95238095238095233)
                {
                    double rounded = Math.Round(xMaxValue + xMajorUnit, digits);
                    xValues.Insert(0, rounded);
                    xMaxValue = rounded;
                    xPadding = padding * (xMaxValue - xMinValue) / bounds.Width;
                    xChanged = true;
                }
            }
            // Unlike the Y branch, this doubles the X major unit whenever more than 11 ticks
            // exist, with no closeness test. It then rebuilds the ticks with the same three modes.
            if (autoXMajor && (xValues.Count > 11))
            {
                xChanged = true;
                xMajorUnit *= 2.0;
                double xFirst = (double) xValues[0];
                double xLast = (double) xValues[xValues.Count - 1];
                double xStep = xMajorUnit;
                int xDigits = dax.ᜁ(xStep);
                xValues.Clear();
                int xMode = GetTickMode(autoXMax, autoXMin, xFirst, xLast);
                if (xMode == 1)
                {
                    double tick = xFirst;
                    while ((tick > xLast) || (dax.ᜁ(xLast, tick) < xStep))
                    {
                        tick = Math.Round(tick, xDigits);
                        xValues.Add(tick);
                        tick -= xStep;
                    }
                }
                else if (xMode == 2)
                {
                    double tick = xLast;
                    while ((tick <= xFirst) || (dax.ᜁ(tick, xFirst) < xStep))
                    {
                        tick = Math.Round(tick, xDigits);
                        xValues.Add(tick);
                        tick += xStep;
                    }
                    xValues.Reverse();
                }
                else
                {
                    double tick = 0.0;
                    while ((tick <= xFirst) || (dax.ᜁ(tick, xFirst) < xStep))
                    {
                        tick = Math.Round(tick, xDigits);
                        xValues.Add(tick);
                        tick += xStep;
                    }
                    xValues.Reverse();
                    tick = -xStep;
                    while ((tick > xLast) || (dax.ᜁ(xLast, tick) < xStep))
                    {
                        tick = Math.Round(tick, xDigits);
                        xValues.Add(tick);
                        tick -= xStep;
                    }
                }
            }
            // An unchanged axis is left as it is and is not redrawn.
            if (!xChanged)
            {
                return;
            }
            if (xValues.Count >= 2)
            {
                if (autoXMax)
                {
                    xAxis.ᜁ((double) xValues[0]);
                }
                if (autoXMin)
                {
                    xAxis.ᜀ((double) xValues[xValues.Count - 1]);
                }
                if (autoXMajor)
                {
                    xAxis.ᜆ(xMajorUnit);
                }
                if (autoXMinor)
                {
                    xAxis.ᜈ(xMajorUnit / 5.0);
                }
            }
            sprⴅ.ᜀ(graphics, xAxis, bounds, pointCount, false, seriesList.ᜁ(0));
        }

        /// <summary>
        /// When both ends are automatic, the result is mode 3 unless an outer tick is zero. A zero
        /// first tick gives 1, and a zero last tick gives 2, which wins if both are zero. Only an
        /// automatic minimum gives 1, stepping down from the top; anything else gives 2, stepping
        /// up from the bottom.
        /// </summary>
        private static int GetTickMode(bool autoMax, bool autoMin, double firstValue, double lastValue)
        {
            if (autoMax && autoMin)
            {
                int mode = 3;
                if (firstValue == 0.0)
                {
                    mode = 1;
                }
                if (lastValue == 0.0)
                {
                    mode = 2;
                }
                return mode;
            }
            if (autoMin)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Computes data extents over the first pointCount indexes of every series. X counts items
        /// that are not ᜎ(), and Y counts items that are not ᜁ(). Each ref keeps its seeded value
        /// until the first qualifying item replaces it.
        /// </summary>
        private static void GetDataRange(sprᩮ seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
        {
            bool hasX = false;
            bool hasY = false;
            for (int i = 0; i < seriesList.Count; i++)
            {
                hr itemGroup = seriesList.ᜁ(i).ᜏ();
                for (int index = 0; index < pointCount; index++)
                {
                    afw item = itemGroup.ᜁ(index);
                    if ((item != null) && !item.ᜎ())
                    {
                        if (hasX)
                        {
                            if (item.ᜌ() > maxX)
                            {
                                maxX = item.ᜌ();
                            }
                            if (item.ᜌ() < minX)
                            {
                                minX = item.ᜌ();
                            }
                        }
                        else
                        {
                            maxX = item.ᜌ();
                            minX = maxX;
                            hasX = true;
                        }
                    }
                    // A null item is excluded from Y here as well as from X above.
                    if ((item == null) || item.ᜁ())
                    {
                        continue;
                    }
                    if (hasY)
                    {
                        if (item.__n8e460346e8391531988bbcb9() > maxY)
                        {
                            maxY = item.__n8e460346e8391531988bbcb9();
                        }
                        if (item.__n8e460346e8391531988bbcb9() < minY)
                        {
                            minY = item.__n8e460346e8391531988bbcb9();
                        }
                    }
                    else
                    {
                        maxY = item.__n8e460346e8391531988bbcb9();
                        minY = maxY;
                        hasY = true;
                    }
                }
            }
        }
    }
}
