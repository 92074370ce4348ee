/*
 * Draws the bubbles of one series and places its horizontal and vertical labels, and widens
 * automatic axis ranges so that bubbles fit inside the plot. CollectDataLabels maps each
 * non-empty, in-range point to pixels on its axis group and places both labels by their position
 * mode. It then draws the bubble through DrawBubble and returns one entry for each bubble drawn.
 * Bubble radii scale against the largest bubble size across all bubble series, and against a unit
 * of one eighth of the plot's shorter side. DrawSeriesLabels turns that same unit into data units
 * to extend the primary axes' automatic bounds, and doubles the major unit when more than 11 ticks
 * result. It then writes the rebuilt bounds back and runs label layout again. Tick lists keep the
 * maximum at index 0 and the minimum last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries holding series index, point index, bubble center
    /// and horizontal axis, one for each bubble that DrawBubble reports as drawn. baseY is the
    /// pixel row of baseValue, and every vertical offset below is measured from it.
    /// </summary>
    internal static ArrayList CollectDataLabels(RenderContext2 context, ChartSeries2 series, Rectangle plotRect, float baseY, double baseValue, int pointCount)
    {
        // The clip set here keeps bubbles near the edge inside the plot area; the matching Restore
        // at the end gives the caller back its own clip.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(plotRect);
        ChartModel2 source = series.GetDataSource();
        ChartGrouping group = series.GetAxisGroup();
        ValueAxis horizontalAxis;
        ValueAxis verticalAxis;
        // Only the Primary group uses the primary axis pair; every other group value falls to the
        // secondary pair.
        if (group == ChartGrouping.Primary)
        {
            horizontalAxis = source.GetPrimaryHorizontalAxis();
            verticalAxis = source.GetPrimaryVerticalAxis();
        }
        else
        {
            horizontalAxis = source.GetSecondaryHorizontalAxis();
            verticalAxis = source.GetSecondaryVerticalAxis();
        }
        ChartSeriesCollection allSeries = source.GetSeries();

        double yMin = verticalAxis.IsLogarithmic() ? MathUtil.Log10(verticalAxis.GetMinimum()) : verticalAxis.GetMinimum();
        double yMax = verticalAxis.IsLogarithmic() ? MathUtil.Log10(verticalAxis.GetMaximum()) : verticalAxis.GetMaximum();
        baseValue = verticalAxis.IsLogarithmic() ? MathUtil.Log10(baseValue) : baseValue;
        double xMin = horizontalAxis.IsLogarithmic() ? MathUtil.Log10(horizontalAxis.GetMinimum()) : horizontalAxis.GetMinimum();
        double xMax = horizontalAxis.IsLogarithmic() ? MathUtil.Log10(horizontalAxis.GetMaximum()) : horizontalAxis.GetMaximum();

        ArrayList result = new ArrayList();
        // Pixels per data unit along X. Example: a plot 400 px wide with xMin 0 and xMax 8 gives
        // 50, so a point at X = 3 lands 150 px from the left edge, or 150 px from the right edge
        // on a reversed axis.
        double xScale = plotRect.Width / (xMax - xMin);
        // The maximum is taken over every series of the chart, so bubbles of different series
        // share one size scale.
        double maxBubbleSize = GetMaxBubbleSize(allSeries);
        int seriesIndex = series.GetIndex();
        DataPointList points = series.GetPoints();

        double averageX = 0d;
        double averageY = 0d;
        int summedCount = 0;
        // This pass counts non-empty points even when their X is empty, unlike the drawing loop,
        // which also skips an empty X; the averages are used only by the Average label position.
        for (int i = 0; i < pointCount; i++)
        {
            DataPoint2 point = points.ItemAt(i);
            if (point != null && !point.IsEmpty())
            {
                averageX += point.GetX();
                averageY += point.GetY();
                summedCount++;
            }
        }
        // This divides by the number of non-empty points. No such point yields NaN; the drawing
        // loop then draws no point.
        averageX /= summedCount;
        averageY /= summedCount;

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 point = points.ItemAt(index);
            // Empty points and points without an X get no bubble, no label and no result entry.
            if (point == null || point.IsEmpty() || point.IsXEmpty())
            {
                continue;
            }
            // Points outside the current axis range are skipped entirely: they get no bubble and
            // no label. X and Y are compared as they stand; on a log axis the arrange step has
            // already converted them, like the bounds.
            if (point.GetY() > yMax || point.GetY() < yMin || point.GetX() > xMax || point.GetX() < xMin)
            {
                continue;
            }

            // xScale is narrowed to float before the multiply; a reversed axis measures the same
            // distance from the right edge.
            double centerX = (float)xScale * (point.GetX() - xMin);
            if (!horizontalAxis.IsReversed())
            {
                centerX = plotRect.X + centerX;
            }
            else
            {
                centerX = plotRect.X + plotRect.Width - centerX;
            }

            double centerY = baseY;
            // Signed pixel distance of the point from the base line. Example: yMin 0, yMax 10, a
            // plot 200 px high, baseValue 0 and Y 4 give 80, which is subtracted from baseY
            // because screen Y grows downward, and added when the vertical axis is reversed.
            double bubbleOffset = (point.GetY() - baseValue) / (yMax - yMin) * plotRect.Height;
            DataLabel3 horizontalLabel = series.GetHorizontalLabel();
            // labelPoint starts on the base line at the bubble's X and is moved to the bubble's Y
            // once the deltas are known.
            PointF labelPoint = new PointF((float)centerX, baseY);
            float labelDx = 0f;
            float labelDy = 0f;

            if (horizontalLabel != null)
            {
                // Each case turns a data-unit amount into pixels using the horizontal tick
                // spacing. Width / (TickValues.Count - 1) is integer division, so 400 px with 7
                // ticks gives 57, not 57.14. Dividing by the major unit converts data units into
                // tick intervals. A position outside these cases leaves both deltas at 0.
                switch (horizontalLabel.GetPosition())
                {
                    case LabelPosition2.Custom:
                        {
                            double customOffset = 0d;
                            try
                            {
                                // Offsets are indexed like the points, and an index past the
                                // list's end gives 0. If the conversion throws, the exception is
                                // logged and customOffset keeps its previous value.
                                customOffset = horizontalLabel.GetXOffsets().Count <= index ? 0d : Convert.ToDouble(horizontalLabel.GetXOffsets()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // The double goes through a string into a float, and a failed parse
                            // sets labelDx to 0. Example: 400 px with 5 ticks gives 100 px per
                            // interval, so an offset of 2 with major unit 1 gives 200 px.
                            float.TryParse((plotRect.Width / (horizontalAxis.TickValues.Count - 1) * (customOffset / horizontalAxis.GetMajorUnit())).ToString(), out labelDx);
                            try
                            {
                                // If this conversion throws, customOffset still holds the X offset
                                // just read, not 0.
                                customOffset = horizontalLabel.GetYOffsets().Count <= index ? 0d : Convert.ToDouble(horizontalLabel.GetYOffsets()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // The Y delta is scaled by the horizontal tick spacing as well.
                            float.TryParse((plotRect.Width / (horizontalAxis.TickValues.Count - 1) * (customOffset / horizontalAxis.GetMajorUnit())).ToString(), out labelDy);
                            break;
                        }
                    case LabelPosition2.Offset:
                        // One offset value sets both deltas.
                        float.TryParse((plotRect.Width / (horizontalAxis.TickValues.Count - 1) * (horizontalLabel.GetOffset() / horizontalAxis.GetMajorUnit())).ToString(), out labelDx);
                        labelDy = labelDx;
                        break;
                    case LabelPosition2.Scaled:
                        // Scaled makes the delta a percentage of the point's own X. Example: 100
                        // px per interval, major unit 1, X 3 and offset 10 give 100 × 3 × 0.1 = 30
                        // px.
                        float.TryParse((plotRect.Width / (horizontalAxis.TickValues.Count - 1) * (point.GetX() / horizontalAxis.GetMajorUnit()) * (horizontalLabel.GetOffset() / 100d)).ToString(), out labelDx);
                        labelDy = labelDx;
                        break;
                    case LabelPosition2.Average:
                        {
                            // Here averageX is multiplied in directly, without dividing by the
                            // major unit.
                            float.TryParse((plotRect.Width / (horizontalAxis.TickValues.Count - 1) * averageX * horizontalLabel.GetOffset()).ToString(), out labelDx);
                            labelDy = labelDx;
                            if (verticalAxis.IsReversed())
                            {
                                labelPoint.Y += (float)bubbleOffset;
                            }
                            else
                            {
                                labelPoint.Y -= (float)bubbleOffset;
                            }
                            // The Average label is anchored at the series' average X but at this
                            // point's own Y. When the axis sits between tick marks or the chart
                            // plots between categories, the anchor moves left by half of xScale.
                            double averageLeft = (float)xScale * (averageX - xMin);
                            if (horizontalAxis.IsBetweenTickMarks() || source.PlotsBetweenCategories())
                            {
                                averageLeft -= (float)(xScale / 2d);
                            }
                            if (!horizontalAxis.IsReversed())
                            {
                                averageLeft = plotRect.X + averageLeft;
                            }
                            else
                            {
                                averageLeft = plotRect.X + plotRect.Width - averageLeft;
                            }
                            horizontalLabel.Place(new PointF((float)averageLeft, labelPoint.Y), labelDx, labelDy);
                            break;
                        }
                    case LabelPosition2.Auto:
                        // Auto uses 1.2 tick intervals when the plot is no wider than it is tall,
                        // and 0.8 otherwise. Example: 400 × 300 with 5 ticks gives 100 × 0.8 = 80
                        // px.
                        if (plotRect.Width <= plotRect.Height)
                        {
                            labelDx = (float)(plotRect.Width / (horizontalAxis.TickValues.Count - 1) * 1.2);
                        }
                        else
                        {
                            labelDx = (float)(plotRect.Width / (horizontalAxis.TickValues.Count - 1) * 0.8);
                        }
                        labelDy = labelDx;
                        break;
                }
                // Average placed its own label above; every other position, including one that
                // matched no case, moves labelPoint to the bubble's Y and places it here.
                if (horizontalLabel.GetPosition() != LabelPosition2.Average)
                {
                    if (verticalAxis.IsReversed())
                    {
                        labelPoint.Y += (float)bubbleOffset;
                    }
                    else
                    {
                        labelPoint.Y -= (float)bubbleOffset;
                    }
                    horizontalLabel.Place(labelPoint, labelDx, labelDy);
                }
            }

            // Resetting the deltas keeps values from the horizontal label out of the vertical one.
            DataLabel3 verticalLabel = series.GetVerticalLabel();
            labelDx = 0f;
            labelDy = 0f;
            if (verticalLabel != null)
            {
                // Pixels per vertical tick interval, computed in double; with fewer than two ticks
                // it falls back to 0 instead of dividing by zero.
                double tickInterval = verticalAxis.TickValues.Count > 1 ? (double)plotRect.Height / (verticalAxis.TickValues.Count - 1) : 0d;
                switch (verticalLabel.GetPosition())
                {
                    case LabelPosition2.Custom:
                        {
                            double customOffset = 0d;
                            try
                            {
                                customOffset = verticalLabel.GetXOffsets().Count <= index ? 0d : Convert.ToDouble(verticalLabel.GetXOffsets()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            float.TryParse((tickInterval * (customOffset / verticalAxis.GetMajorUnit())).ToString(), out labelDx);
                            try
                            {
                                customOffset = verticalLabel.GetYOffsets().Count <= index ? 0d : Convert.ToDouble(verticalLabel.GetYOffsets()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            float.TryParse((tickInterval * (customOffset / verticalAxis.GetMajorUnit())).ToString(), out labelDy);
                            break;
                        }
                    case LabelPosition2.Offset:
                        float.TryParse((tickInterval * (verticalLabel.GetOffset() / verticalAxis.GetMajorUnit())).ToString(), out labelDx);
                        labelDy = labelDx;
                        break;
                    case LabelPosition2.Scaled:
                        // This mirrors the horizontal Scaled case using Y. Example: 50 px per
                        // interval, Y 6, major unit 2 and offset 20 give 50 × 3 × 0.2 = 30 px.
                        float.TryParse((tickInterval * (point.GetY() / verticalAxis.GetMajorUnit() * (verticalLabel.GetOffset() / 100d))).ToString(), out labelDx);
                        labelDy = labelDx;
                        break;
                    case LabelPosition2.Average:
                        {
                            float.TryParse((tickInterval * averageY * verticalLabel.GetOffset()).ToString(), out labelDx);
                            labelDy = labelDx;
                            // The deviation bar is placed from the average value, measured from the base line in
                            // the direction of the vertical axis.
                            float averageStep = (float)((averageY - baseValue) / (yMax - yMin) * plotRect.Height);
                            // Example: averageY 5, baseValue 0, a range of 10 and a plot 200 px
                            // high give averageStep 100, so the label sits at baseY − 100 on a
                            // normal axis.
                            float averageTop = verticalAxis.IsReversed() ? baseY + averageStep : baseY - averageStep;
                            verticalLabel.Place(new PointF(labelPoint.X, averageTop), labelDx, labelDy);
                            break;
                        }
                    case LabelPosition2.Auto:
                        // This is the horizontal Auto rule with height and width swapped, so a
                        // plot taller than it is wide gets 0.8 intervals.
                        if (plotRect.Height <= plotRect.Width)
                        {
                            labelDx = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            labelDx = (float)(tickInterval * 0.8);
                        }
                        labelDy = labelDx;
                        break;
                }
                if (verticalLabel.GetPosition() != LabelPosition2.Average)
                {
                    // The vertical label is placed at the bubble's own Y.
                    labelPoint.Y = verticalAxis.IsReversed() ? baseY + (float)bubbleOffset : baseY - (float)bubbleOffset;
                    verticalLabel.Place(labelPoint, labelDx, labelDy);
                }
            }

            // The bubble center uses the same offset direction as the labels, so the bubble and
            // its labels share one Y.
            if (verticalAxis.IsReversed())
            {
                centerY += bubbleOffset;
            }
            else
            {
                centerY -= bubbleOffset;
            }

            PointF center = new PointF((float)centerX, (float)centerY);
            // The unit is one eighth of the plot's shorter side, truncated to int. Both labels
            // were placed above whether or not the bubble gets drawn.
            if (DrawBubble(context, center, series, point, maxBubbleSize, (int)GetRectangleUnit(plotRect)))
            {
                object[] entry = new object[4];
                entry[0] = seriesIndex;
                entry[1] = index;
                entry[2] = center;
                entry[3] = horizontalAxis;
                result.Add(entry);
            }
        }

        // Restores the clip and the other graphics state saved on entry.
        context.Restore(state);
        return result;
    }

    /// <summary>
    /// Returns false without drawing for a zero size, or for a negative size when the series hides
    /// negative bubbles. When negatives are shown, the magnitude sets the radius. In every other
    /// case it draws and returns true.
    /// </summary>
    private static bool DrawBubble(RenderContext2 context, PointF center, ChartSeries2 series, DataPoint2 point, double maxBubbleSize, int unit)
    {
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        MarkerShape sizeRepresents = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();
        if (size == 0d)
        {
            return false;
        }
        if (showNegative)
        {
            size = Math.Abs(size);
        }
        else if (size < 0d)
        {
            return false;
        }

        double radius;
        double ratio;
        // For Area sizing the radius is unit × sqrt(size / maxBubbleSize), so the largest bubble
        // gets radius unit. Example: unit 37, max 100 and size 25 give 18.5. Otherwise the radius
        // grows linearly, and the same input gives 37 × 25 / 100 = 9.25.
        if (sizeRepresents == MarkerShape.Area)
        {
            ratio = Math.PI * Math.Pow((double)unit, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        else
        {
            ratio = 2 * unit / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        // The bubble scale is a percentage: 100 leaves the radius unchanged and 50 halves it.
        radius *= scale;

        RectangleF bounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);
        Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds);
        // A None fill leaves the interior unpainted. A bubble whose original size is negative is
        // painted white rather than with its fill. The outline from the point's line format is
        // drawn in every case.
        if (point.GetFill().GetFillType() != ChartFillType.None)
        {
            if (point.GetBubbleSize() > 0d)
            {
                context.FillEllipse(brush, bounds);
            }
            else
            {
                context.FillEllipse(new SolidBrush(Color.White), bounds);
            }
        }
        Pen pen = LineDrawer.CreatePen(point.GetLine());
        context.DrawEllipse(pen, bounds);
        return true;
    }

    /// <summary>
    /// Scans every point of each Bubble or Bubble3D series, skipping empty points, and counts
    /// magnitudes where the series shows negatives. Because the scan starts at 0, negative sizes in
    /// other series never raise the result.
    /// </summary>
    private static double GetMaxBubbleSize(ChartSeriesCollection seriesCollection)
    {
        double maxSize = 0d;
        for (int s = 0; s < seriesCollection.Count; s++)
        {
            ChartSeries2 series = seriesCollection.SeriesAt(s);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() == ChartType_Chart.Bubble || series.GetChartType() == ChartType_Chart.Bubble3D)
            {
                DataPointList points = series.GetPoints();
                for (int i = 0; i < points.Count; i++)
                {
                    DataPoint2 point = points.ItemAt(i);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double size = point.GetBubbleSize();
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
        }
        return maxSize;
    }

    internal static float GetRectangleUnit(Rectangle rect)
    {
        RectangleF bounds = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        return GetMinorSideUnit(bounds);
    }

    /// <summary>
    /// Example: a 400 × 300 rectangle gives 300 / 8 = 37.5; GetRectangleUnit only converts an
    /// integer rectangle first.
    /// </summary>
    internal static float GetMinorSideUnit(RectangleF rect)
    {
        float minorSide = rect.Width > rect.Height ? rect.Height : rect.Width;
        return minorSide / 8f;
    }

    /// <summary>
    /// Widens the automatic bounds of the primary axes so bubbles at the data extremes fit, and may
    /// double the major unit and rebuild the ticks. A false auto flag keeps that axis setting from
    /// being written. The axes come from the first series' data source, so the collection needs at
    /// least one series.
    /// </summary>
    internal static void DrawSeriesLabels(RenderContext2 context, ChartSeriesCollection seriesCollection, Rectangle plotRect, int pointCount, bool autoMajorX, bool autoMinorX, bool autoMaxX, bool autoMinX, bool autoMajorY, bool autoMinorY, bool autoMaxY, bool autoMinY)
    {
        ChartModel2 source = seriesCollection.SeriesAt(0).GetDataSource();
        ValueAxis horizontalAxis = source.GetPrimaryHorizontalAxis();
        ValueAxis verticalAxis = source.GetPrimaryVerticalAxis();

        double yMin = verticalAxis.IsLogarithmic() ? MathUtil.Log10(verticalAxis.GetMinimum()) : verticalAxis.GetMinimum();
        double yMax = verticalAxis.IsLogarithmic() ? MathUtil.Log10(verticalAxis.GetMaximum()) : verticalAxis.GetMaximum();
        double yUnit = verticalAxis.IsLogarithmic() ? MathUtil.Log10(verticalAxis.GetMajorUnit()) : verticalAxis.GetMajorUnit();
        double xMin = horizontalAxis.IsLogarithmic() ? MathUtil.Log10(horizontalAxis.GetMinimum()) : horizontalAxis.GetMinimum();
        double xMax = horizontalAxis.IsLogarithmic() ? MathUtil.Log10(horizontalAxis.GetMaximum()) : horizontalAxis.GetMaximum();
        double xUnit = horizontalAxis.IsLogarithmic() ? MathUtil.Log10(horizontalAxis.GetMajorUnit()) : horizontalAxis.GetMajorUnit();

        // These defaults stay in place only when no point supplies a value for that direction.
        double dataMaxX = (xMax - xMin) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2d;
        double dataMinY = dataMaxY;
        GetDataExtents(seriesCollection, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);

        // bubbleUnit is the largest bubble radius in pixels, and the margins express it in data
        // units. Example: unit 37.5, an X span of 10 and a plot 400 px wide give xMargin 0.9375.
        double bubbleUnit = GetRectangleUnit(plotRect);
        double xMargin = bubbleUnit * (xMax - xMin) / plotRect.Width;
        double yMargin = bubbleUnit * (yMax - yMin) / plotRect.Height;

        // Only a linear vertical axis is adjusted; a logarithmic one goes straight on to the
        // horizontal work.
        if (!verticalAxis.IsLogarithmic())
        {
            ArrayList yTicks = verticalAxis.TickValues;
            bool yChanged = false;
            // A lowered minimum is appended and a raised maximum inserted at the front, which
            // keeps the max-first order. Each extension recomputes the margin for the new span, so
            // the maximum test uses the margin as updated by the minimum step.
            if (autoMinY && dataMinY - yMargin <= yMin)
            {
                yMin = MathUtil.Subtract(yMin, yUnit);
                yTicks.Add(yMin);
                yMargin = bubbleUnit * (yMax - yMin) / plotRect.Height;
                yChanged = true;
            }
            if (autoMaxY && dataMaxY + yMargin >= yMax)
            {
                yMax = MathUtil.Add(yMax, yUnit);
                yTicks.Insert(0, yMax);
                yMargin = bubbleUnit * (yMax - yMin) / plotRect.Height;
                yChanged = true;
            }
            // Past 11 ticks, the unit doubles only when the bubble reach comes within 35% of a
            // unit of an outer tick. Example: unit 2 gives a tolerance of 0.7.
            if (autoMajorY && verticalAxis.TickValues.Count > 11)
            {
                double tolerance = yUnit * 0.35;
                if (dataMinY - yMargin - (double)yTicks[yTicks.Count - 1] < tolerance || (double)yTicks[0] - (dataMaxY + yMargin) < tolerance)
                {
                    yChanged = true;
                    yUnit *= 2d;
                    // first and last are read before Clear because the list is rebuilt in place
                    // from them.
                    double first = (double)yTicks[0];
                    double last = (double)yTicks[yTicks.Count - 1];
                    int decimals = MathUtil.GetDecimalPlaces(yUnit);
                    yTicks.Clear();
                    int mode = GetStepMode(autoMaxY, autoMinY, first, last);
                    if (mode == 1)
                    {
                        // The running tick is replaced by its rounded value, so floating error
                        // does not build up across steps.
                        double tick = first;
                        // This steps down from first and keeps adding while the tick is above
                        // last; the MathUtil.Subtract term decides how far past last it continues.
                        while (tick > last || MathUtil.Subtract(last, tick) < yUnit)
                        {
                            tick = Math.Round(tick, decimals);
                            yTicks.Add(tick);
                            tick -= yUnit;
                        }
                    }
                    else if (mode == 2)
                    {
                        double tick = last;
                        while (tick <= first || MathUtil.Subtract(tick, first) < yUnit)
                        {
                            tick = Math.Round(tick, decimals);
                            yTicks.Add(tick);
                            tick += yUnit;
                        }
                        // The list is built from the bottom up, then reversed to restore max-first
                        // order.
                        yTicks.Reverse();
                    }
                    else
                    {
                        // Mode 3 counts ticks in whole units from zero: upward to first, reversed,
                        // then −unit, −2·unit and on down toward last, appended after.
                        double tick = 0d;
                        while (tick <= first || MathUtil.Subtract(tick, first) < yUnit)
                        {
                            tick = Math.Round(tick, decimals);
                            yTicks.Add(tick);
                            tick += yUnit;
                        }
                        yTicks.Reverse();
                        tick = -yUnit;
                        while (tick > last || MathUtil.Subtract(last, tick) < yUnit)
                        {
                            tick = Math.Round(tick, decimals);
                            yTicks.Add(tick);
                            tick -= yUnit;
                        }
                    }
                }
            }
            // Bounds are written only for auto settings and only when at least two ticks exist,
            // while layout runs again whenever anything changed. Example: a doubled unit of 4
            // gives minor unit 0.8.
            if (yChanged)
            {
                if (yTicks.Count >= 2)
                {
                    if (autoMaxY)
                    {
                        verticalAxis.SetMaximum((double)yTicks[0]);
                    }
                    if (autoMinY)
                    {
                        verticalAxis.SetMinimum((double)yTicks[yTicks.Count - 1]);
                    }
                    if (autoMajorY)
                    {
                        verticalAxis.SetMajorUnit(yUnit);
                    }
                    if (autoMinorY)
                    {
                        verticalAxis.SetMinorUnit(yUnit / 5d);
                    }
                }
                LabelLayout3.LayoutLabels(context, verticalAxis, seriesCollection.SeriesAt(0), false);
            }
        }

        // A logarithmic horizontal axis ends the method here, after any vertical changes.
        if (horizontalAxis.IsLogarithmic())
        {
            return;
        }

        ArrayList xTicks = horizontalAxis.TickValues;
        bool xChanged = false;
        if (autoMinX && dataMinX - xMargin <= xMin)
        {
            xMin = MathUtil.Subtract(xMin, xUnit);
            xTicks.Add(xMin);
            xMargin = bubbleUnit * (xMax - xMin) / plotRect.Width;
            xChanged = true;
        }
        if (autoMaxX && dataMaxX + xMargin >= xMax)
        {
            xMax = MathUtil.Add(xMax, xUnit);
            xTicks.Insert(0, xMax);
            xMargin = bubbleUnit * (xMax - xMin) / plotRect.Width;
            xChanged = true;
        }
        // A second test lowers xMin by one more unit when the bubble reach fills more than
        // 0.9523809523809523 of the distance from its upper edge down to xMin. Example: a reach
        // from 1 to 10 with xMin 0.6 gives 9 / 9.4 ≈ 0.957, so with unit 1 xMin becomes −0.4,
        // rounded to the places from MathUtil.GetDecimalPlaces.
        if (autoMinX)
        {
            int minDecimals = MathUtil.GetDecimalPlaces(xUnit);
            if ((dataMinX - xMargin - (dataMaxX + xMargin)) / (xMin - (dataMaxX + xMargin)) > 0.9523809523809523)
            {
                double extendedMin = Math.Round(xMin - xUnit, minDecimals);
                xTicks.Add(extendedMin);
                xMin = extendedMin;
                xMargin = bubbleUnit * (xMax - xMin) / plotRect.Width;
                xChanged = true;
            }
        }
        // This is the mirror test for the maximum, measured from the lower bubble edge up to xMax.
        // Example: a reach from 0 to 9 with xMax 9.4 gives 9 / 9.4, which extends the axis.
        if (autoMaxX)
        {
            int maxDecimals = MathUtil.GetDecimalPlaces(xUnit);
            if ((dataMaxX + xMargin - (dataMinX - xMargin)) / (xMax - (dataMinX - xMargin)) > 0.9523809523809523)
            {
                double extendedMax = Math.Round(xMax + xUnit, maxDecimals);
                xTicks.Insert(0, extendedMax);
                xMax = extendedMax;
                xMargin = bubbleUnit * (xMax - xMin) / plotRect.Width;
                xChanged = true;
            }
        }
        // Unlike the vertical axis, more than 11 X ticks always doubles the unit, with no
        // tolerance test.
        if (autoMajorX && xTicks.Count > 11)
        {
            xChanged = true;
            xUnit *= 2d;
            double first = (double)xTicks[0];
            double last = (double)xTicks[xTicks.Count - 1];
            int decimals = MathUtil.GetDecimalPlaces(xUnit);
            xTicks.Clear();
            int mode = GetStepMode(autoMaxX, autoMinX, first, last);
            if (mode == 1)
            {
                double tick = first;
                while (tick > last || MathUtil.Subtract(last, tick) < xUnit)
                {
                    tick = Math.Round(tick, decimals);
                    xTicks.Add(tick);
                    tick -= xUnit;
                }
            }
            else if (mode == 2)
            {
                double tick = last;
                while (tick <= first || MathUtil.Subtract(tick, first) < xUnit)
                {
                    tick = Math.Round(tick, decimals);
                    xTicks.Add(tick);
                    tick += xUnit;
                }
                xTicks.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= first || MathUtil.Subtract(tick, first) < xUnit)
                {
                    tick = Math.Round(tick, decimals);
                    xTicks.Add(tick);
                    tick += xUnit;
                }
                xTicks.Reverse();
                tick = -xUnit;
                while (tick > last || MathUtil.Subtract(last, tick) < xUnit)
                {
                    tick = Math.Round(tick, decimals);
                    xTicks.Add(tick);
                    tick -= xUnit;
                }
            }
        }
        // This is the same write-back as for the vertical axis, after which the horizontal labels
        // are measured again against the plot rectangle.
        if (xChanged)
        {
            if (xTicks.Count >= 2)
            {
                if (autoMaxX)
                {
                    horizontalAxis.SetMaximum((double)xTicks[0]);
                }
                if (autoMinX)
                {
                    horizontalAxis.SetMinimum((double)xTicks[xTicks.Count - 1]);
                }
                if (autoMajorX)
                {
                    horizontalAxis.SetMajorUnit(xUnit);
                }
                if (autoMinorX)
                {
                    horizontalAxis.SetMinorUnit(xUnit / 5d);
                }
            }
            LabelLayout3.MeasureLayout(context, horizontalAxis, plotRect, pointCount, false, seriesCollection.SeriesAt(0));
        }
    }

    /// <summary>
    /// Chooses how the doubled ticks are regenerated: 1 steps down from the maximum, 2 steps up
    /// from the minimum, and 3 steps outward from zero. Both ends automatic with a nonzero maximum
    /// gives 3, unless the minimum is 0, which gives 2; a zero maximum gives 1. Only the minimum
    /// automatic gives 1; anything else gives 2.
    /// </summary>
    private static int GetStepMode(bool adjustMax, bool adjustMin, double first, double last)
    {
        int mode = 2;
        if (adjustMax && adjustMin)
        {
            // Example: with both ends automatic, ticks from 10 down to −4 give 3, from 0 down to
            // −8 give 1, and from 12 down to 0 give 2.
            mode = first != 0d ? 3 : 1;
            if (last == 0d)
            {
                mode = 2;
            }
        }
        else if (!adjustMax && adjustMin)
        {
            mode = 1;
        }
        return mode;
    }

    /// <summary>
    /// Scans the first pointCount points of every series. X extremes come from points with an X, Y
    /// extremes from non-empty points, so the two can come from different points. The first value
    /// found replaces the caller's default instead of being compared with it, so a default outside
    /// the data never widens the result.
    /// </summary>
    private static void GetDataExtents(ChartSeriesCollection seriesCollection, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int s = 0; s < seriesCollection.Count; s++)
        {
            DataPointList points = seriesCollection.SeriesAt(s).GetPoints();
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint2 point = points.ItemAt(i);
                if (point != null && !point.IsXEmpty())
                {
                    if (!hasX)
                    {
                        maxX = point.GetX();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetX() > maxX)
                        {
                            maxX = point.GetX();
                        }
                        if (point.GetX() < minX)
                        {
                            minX = point.GetX();
                        }
                    }
                }
                if (point != null && !point.IsEmpty())
                {
                    if (!hasY)
                    {
                        maxY = point.GetY();
                        minY = maxY;
                        hasY = true;
                    }
                    else
                    {
                        if (point.GetY() > maxY)
                        {
                            maxY = point.GetY();
                        }
                        if (point.GetY() < minY)
                        {
                            minY = point.GetY();
                        }
                    }
                }
            }
        }
    }
}
