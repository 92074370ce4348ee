/*
 * Lays out the horizontal bars of one bar-chart series, draws them, and later hands the saved bar
 * rectangles to label layout. ComputeBarLayout picks the category and value axes from the series'
 * axis group and splits the plot height into category slots. It places each point's bar inside its
 * slot by series position, overlap and gap width, draws any GetDataLabel marks, clips the bar to
 * the plot area and paints it through DrawBarFrame. Each kept bar is stored as a four-element
 * object array: series index, point index, bounds and a positive flag. RenderSavedBars reads that
 * same element order back, so both methods must change together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns the bar records described above, or BuildPointList's result when the category axis
    /// label position is High. origin is the pixel x where bars start, and pointCount sets the slot
    /// count and the points that are averaged.
    /// </summary>
    internal static ArrayList ComputeBarLayout(RenderContext3 context, ChartModel2 chart, ChartSeries2 series,
        Rectangle plotArea, float origin, double crossValue, int pointCount)
    {
        AxisGroup axisGroup = series.GetAxisGroup();
        ChartType_Chart chartType = ChartType_Chart.Bar;
        ChartBuilder seriesCollection = chart.GetSeriesCollection();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int barSeriesCount;
        // Any group other than Primary takes the secondary axes and the secondary bar-series
        // count.
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            barSeriesCount = seriesCollection.CountByType(AxisGroup.Primary, ChartType_Chart.Bar);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            barSeriesCount = seriesCollection.CountByType(AxisGroup.Secondary, ChartType_Chart.Bar);
        }

        if (categoryAxis.GetLabelPosition() == LabelPosition.High)
        {
            return BuildPointList(context, chart, series, plotArea, origin, crossValue);
        }

        // Maximum, minimum and crossValue are converted together, so that bar lengths on a
        // logarithmic axis are worked out in one scale.
        double maximum = valueAxis.IsLogarithmic()
            ? MathUtil.ToLogScale(valueAxis.GetMaximum())
            : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic()
            ? MathUtil.ToLogScale(valueAxis.GetMinimum())
            : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? MathUtil.ToLogScale(crossValue) : crossValue;

        // Overlap and gap width are percentages: a gap width of 150 becomes 1.5 bar heights.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();

        int categorySlots;
        // Between categories, each point gets a full slot. On tick marks, points sit on slot
        // boundaries, so 4 points give 3 intervals; a single point gives 0, which is raised to 1.
        // Example: a height of 300 gives slots of 75 between categories, or 100 on ticks.
        if (categoryAxis.IsBetweenCategories() || chart.HasBetweenCategories())
        {
            categorySlots = pointCount;
        }
        else
        {
            categorySlots = pointCount - 1;
            if (categorySlots == 0)
            {
                categorySlots = 1;
            }
        }

        double categoryHeight = (double)plotArea.Height / (double)categorySlots;
        // seriesPosition is the series' rank among bar series on the same axis group and sets its
        // offset in the slot; seriesIndex picks the palette colour and goes into the record.
        int seriesPosition = seriesCollection.IndexOf(series, axisGroup, new ChartType_Chart[] { chartType });
        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetDataPoints();

        // The average of the non-empty values among the first pointCount points is used only by
        // the StandardDeviation case.
        double average = 0d;
        int averagedCount = 0;
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 point = points.GetPoint(index);
            if (point != null && !point.IsEmpty())
            {
                average += point.GetValue();
                averagedCount++;
            }
        }
        // Empty and null points are left out of both the sum and the divisor.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        // This loop runs over every stored point, which may be more or fewer than pointCount.
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 dataPoint = points.GetPoint(pointIndex);
            // Example: a slot of 100, 2 series, overlap 0 and gap 1.5 give 100 / 3.5 = 28.57 per
            // bar. That leaves 21.43 of gap above the pair, and the second series sits 28.57
            // lower. With overlap at 100%, the offset is 0 and all series share one band.
            float barHeight = (float)categoryHeight / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesPosition * (barHeight - overlapHeight);
            float barTop = (float)categoryHeight * pointIndex + gapHeight / 2f + seriesOffset;
            // On tick marks, the group is moved back half a slot so it centres on the tick.
            if (!categoryAxis.IsBetweenCategories() && !chart.HasBetweenCategories())
            {
                barTop -= (float)(categoryHeight / 2d);
            }

            // Without reversal, positions count up from the bottom of the plot, so the top edge is
            // the flipped position minus the bar height.
            if (categoryAxis.IsReversed())
            {
                barTop = plotArea.Y + barTop;
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barTop - barHeight;
            }

            // An empty point still takes its place in the slot but yields no bar and no record.
            if (dataPoint == null || dataPoint.IsEmpty())
            {
                continue;
            }

            double value = dataPoint.GetValue();
            // The signed pixel length is the share of the axis span times the plot width. Example:
            // cross 0, value 25, range 0 to 100 and width 400 give -100; the sign is resolved
            // further down.
            float barLength = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
            // A zero-length bar is still clipped and recorded but not painted.
            bool skipDrawing = barLength == 0f;

            DataLabel2 errorBars = series.GetDataLabel();
            PointF anchor = new PointF(origin, barTop + barHeight / 2f);
            float minusLength = 0f;
            float plusLength = 0f;
            if (errorBars != null)
            {
                double amount;
                double length;
                // tickInterval is the pixel spacing between ticks, and an amount becomes pixels as
                // amount / major unit * tickInterval. Example: a spacing of 50, a major unit of 20
                // and an amount of 10 give 25 px. With fewer than two ticks every length is 0.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0d;
                switch (errorBars.GetValueType())
                {
                    case TabStop.Custom:
                        amount = 0d;
                        try
                        {
                            // A missing entry counts as 0. If conversion throws, the error is
                            // logged and amount keeps its previous value; for the plus side that
                            // is the minus amount.
                            amount = errorBars.GetMinusValues().Count <= pointIndex
                                ? 0d
                                : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        length = tickInterval * (amount / valueAxis.GetMajorUnit());
                        // If the parse fails, minusLength is set to 0.
                        float.TryParse(length.ToString(), out minusLength);

                        try
                        {
                            amount = errorBars.GetPlusValues().Count <= pointIndex
                                ? 0d
                                : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        length = tickInterval * (amount / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out plusLength);
                        break;
                    case TabStop.Fixed:
                        length = tickInterval *
                                 (errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out minusLength);
                        plusLength = minusLength;
                        break;
                    case TabStop.Percentage:
                        // Percentage scales the point's own value by the stored percentage before
                        // converting it to pixels.
                        length = tickInterval *
                                 (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                        float.TryParse(length.ToString(), out minusLength);
                        plusLength = minusLength;
                        break;
                    case TabStop.StandardDeviation:
                        // StandardDeviation uses the series average times the stored value. It
                        // draws right away at its own y, which is why the shared draw below leaves
                        // it out.
                        length = tickInterval * (average * errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out minusLength);
                        plusLength = minusLength;
                        float deviationY = (float)((average - crossValue) / (maximum - minimum) * plotArea.Height) -
                                           plotArea.Y / pointCount;
                        if (valueAxis.IsReversed())
                        {
                            anchor.X += barLength;
                        }
                        else
                        {
                            anchor.X -= barLength;
                        }
                        errorBars.Draw(new PointF(anchor.X, deviationY), minusLength, plusLength);
                        break;
                    case TabStop.StandardError:
                        // StandardError ignores the data and uses 1.2 tick spacings when the plot
                        // is no taller than wide, and 0.8 otherwise.
                        if (plotArea.Height <= plotArea.Width)
                        {
                            minusLength = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            minusLength = (float)(tickInterval * 0.8);
                        }
                        plusLength = minusLength;
                        break;
                }

                // barLength is still signed here, so moving the anchor by it carries it from the
                // origin to the bar's far end in either direction.
                if (errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    if (valueAxis.IsReversed())
                    {
                        anchor.X += barLength;
                    }
                    else
                    {
                        anchor.X -= barLength;
                    }
                }

                if (errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    errorBars.Draw(anchor, minusLength, plusLength);
                }
            }

            // Turns the signed length into a positive width and a left edge. On a normal axis a
            // negative length (value above cross) starts at origin and runs right, and a positive
            // one ends at origin; a reversed axis mirrors this.
            float barLeft = origin;
            if (!valueAxis.IsReversed())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                }
                else
                {
                    barLeft -= barLength;
                }
            }
            else if (barLength < 0f)
            {
                barLength = -barLength;
                barLeft -= barLength;
            }

            // The one added pixel means even a zero-length bar has width 1.
            RectangleF bounds = new RectangleF(barLeft, barTop, (float)barLength + 1f, barHeight);
            // Horizontal clipping; the right edge is trimmed only when it goes more than one pixel
            // past the plot.
            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = plotArea.X;
            }
            if (bounds.Right > plotArea.Right + 1)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }
            // A bar lying wholly above or below the plot area is dropped with no record.
            if (!(bounds.Bottom >= plotArea.Y) || !(bounds.Y <= plotArea.Bottom))
            {
                continue;
            }
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = plotArea.Y;
            }
            else if (bounds.Bottom > plotArea.Bottom)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }
            // A bar clipped to less than about a third of its height is dropped. Example:
            // barHeight 28 needs a clipped height of at least 8.
            if (!(bounds.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            if (!skipDrawing)
            {
                DrawBarFrame(context, dataPoint, bounds,
                    chart.GetPalette(series.GetColorStyle()).GetColor(seriesIndex), origin, valueAxis);
            }

            object[] args = new object[4];
            bool isPositive;
            // A bar left of origin is negative. A zero value sitting on origin follows the value
            // axis direction.
            if (bounds.X < origin)
            {
                isPositive = false;
            }
            else if (value != 0d)
            {
                isPositive = true;
            }
            else
            {
                isPositive = !valueAxis.IsReversed();
            }
            args[0] = seriesIndex;
            args[1] = pointIndex;
            args[2] = bounds;
            args[3] = isPositive;
            result.Add(args);
        }

        return result;
    }

    /// <summary>
    /// Fills the bar, strokes its border and, when the point has a shadow and a fill or border,
    /// draws a shadow edge on the bottom and right.
    /// </summary>
    private static void DrawBarFrame(RenderContext3 context, DataPoint2 point, RectangleF bounds, Color color,
        float origin, ValueAxis valueAxis)
    {
        // The top is truncated to a whole pixel before drawing.
        bounds.Y = (float)(int)bounds.Y;
        bool invertIfNegative = point.GetCollection().GetSeries().GetFill().InvertIfNegative();
        // The point's own InvertIfNegative setting wins unless it is marked as inherited from the
        // series.
        if (!point.GetFill().InheritInvertIfNegative)
        {
            invertIfNegative = point.GetFill().InvertIfNegative();
        }

        bool invert = false;
        // Inversion needs the bar to lie more than 2 px on the negative side: left of origin on a
        // normal axis, right of it on a reversed one.
        if (bounds.X + 2f < origin && invertIfNegative && !valueAxis.IsReversed())
        {
            invert = true;
        }
        else if (bounds.Right - 2f > origin && invertIfNegative && valueAxis.IsReversed())
        {
            invert = true;
        }

        if (point.GetFill().GetFillType() != 0)
        {
            Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds, invert);
            context.FillRectangle(brush, bounds);
        }

        // Width and height each lose half the border width, but only when they are larger than
        // that half, so neither goes negative.
        if (bounds.Width > point.GetBorder().GetWidth().GetValue() / 2d)
        {
            bounds.Width -= (float)point.GetBorder().GetWidth().GetValue() / 2f;
        }
        if (bounds.Height > point.GetBorder().GetWidth().GetValue() / 2d)
        {
            bounds.Height -= (float)point.GetBorder().GetWidth().GetValue() / 2f;
        }

        PenFactory.DrawBorder(context, bounds, point.GetBorder());
        bool endsBeforeOrigin = false;
        // A bar ending more than 2 px before origin gets no right shadow edge.
        if (bounds.Right - 2f < origin)
        {
            endsBeforeOrigin = true;
        }

        if (!point.HasShadow())
        {
            return;
        }
        if (point.GetFill().GetFillType() == 0 && point.GetBorder().GetFillType() == 0)
        {
            return;
        }

        Pen pen = new Pen(Color.Black, 2f);
        int inset = 2;
        int offset = 1;
        GraphicsPath path = new GraphicsPath();
        // The shadow is a 2 px black line inset 2 px and offset 1 px down and right from the bar.
        path.AddLine(bounds.X + inset, bounds.Bottom + offset, bounds.Right + offset, bounds.Bottom + offset);
        if (!endsBeforeOrigin)
        {
            path.AddLine(bounds.Right + offset, bounds.Bottom + offset, bounds.Right + offset, bounds.Y + inset);
        }
        context.DrawPath(pen, path);
    }

    /// <summary>
    /// Reads back the records from ComputeBarLayout and lays out one label per bar, using the
    /// category axis of that bar's series group and the plot width. An empty plot area skips
    /// everything.
    /// </summary>
    internal static void RenderSavedBars(RenderContext3 context, ChartModel2 chart, Rectangle plotArea, ArrayList bars)
    {
        if (MathUtil.IsEmpty(plotArea))
        {
            return;
        }

        ChartBuilder seriesCollection = chart.GetSeriesCollection();
        for (int index = 0; index < bars.Count; index++)
        {
            object[] bar = (object[])bars[index];
            int seriesIndex = (int)bar[0];
            int pointIndex = (int)bar[1];
            RectangleF bounds = (RectangleF)bar[2];
            bool isPositive = (bool)bar[3];
            ChartSeries2 series = seriesCollection.GetSeries(seriesIndex);
            ValueAxis axis;
            if (series.GetAxisGroup() != AxisGroup.Primary)
            {
                axis = chart.GetSecondaryCategoryAxis();
            }
            else
            {
                axis = chart.GetPrimaryCategoryAxis();
            }
            LayoutLabel(context, axis, seriesCollection, seriesIndex, pointIndex, bounds, isPositive, plotArea.Width);
        }
    }
}
