/*
 * Lays out horizontal bars for one bar-chart series and later places and draws each bar's data
 * label. ArrangeChartLabels works out each point's bar rectangle from the axis range, slot height,
 * overlap and gap width. For series using CUSTOM, FIXED, PROPORTIONAL, AVERAGE or AUTO label
 * positions it also sets label bounds. It clips each bar to the plot area and returns an ArrayList
 * of four-element object arrays: series index, point index, rectangle and direction flag.
 * DrawLabelList takes that list in the same shape and passes each entry to PlaceLabel, which
 * positions the label against its bar, draws it, and may add a leader line.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// When the category axis is at the bottom, the work goes to ArrangeColumnLabels. Otherwise,
    /// empty or null points still take their slot but get no entry, and an unknown series yields an
    /// empty list.
    /// </summary>
    internal static ArrayList ArrangeChartLabels(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle plotArea, float baseX, double crossValue, int categoryCount)
    {
        ChartGrouping grouping = series.GetGrouping();
        ChartType_Chart chartType = ChartType_Chart.Bar;
        ChartBuilder builder = model.GetChartBuilder();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        // Non-clustered series use the primary axes and count stacked bar series. Clustered series
        // use the secondary axes. DrawLabelList picks its axis by the same rule.
        if (grouping != ChartGrouping.CLUSTERED)
        {
            categoryAxis = model.GetCategoryAxis();
            valueAxis = model.GetValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.STACKED, chartType);
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.CLUSTERED, chartType);
        }

        if (categoryAxis.GetPosition() == AxisPosition.BOTTOM)
        {
            return ArrangeColumnLabels(context, model, series, plotArea, baseX, crossValue);
        }

        // Converts the axis bounds and the cross value to log scale when the value axis is
        // logarithmic, so all three share one scale.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // Bars centred on tick marks need one slot fewer than the category count. Five categories
        // give four slots; a single category still gets one slot rather than a division by zero.
        if (categoryAxis.IsBetweenCategories() || model.HasBarChart())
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

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        int seriesIndex = builder.GetSeriesIndex(series, grouping, new ChartType_Chart[] { chartType });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesId = series.GetIndex();
        PointCollection points = series.GetPoints();
        // The sum covers only non-empty points but is divided by the full point count. Values 4
        // and 8 with one empty point give 12 / 3 = 4.
        double average = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 current = points.GetItem(i);
            if (current != null && !current.IsEmpty())
            {
                average += current.GetValue();
            }
        }

        average /= points.Count;

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.GetItem(index);
            // The slot holds seriesCount bars, minus the overlapped parts, plus one gap. With
            // slotHeight 100, two series, overlap 0 and gap 1.5, barHeight is 100 / 3.5 = 28.57.
            // The gap is 42.86, so the second series starts at 21.43 + 28.57 = 50.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float barOffset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * index + gapHeight / 2f + barOffset;
            // When the axis does not place bars between categories, the bar group moves up half a
            // slot so it centres on the tick.
            if (!categoryAxis.IsBetweenCategories() && !model.HasBarChart())
            {
                top -= (float)(slotHeight / 2d);
            }

            // A reversed category axis counts slots down from the top edge. Otherwise the first
            // category sits at the bottom, so its top is the bottom edge minus the offset and the
            // bar height.
            if (categoryAxis.IsReversed())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // A positive width means the value lies below the cross value. The value and the axis
            // span are on the same scale as the cross value.
            float barWidth = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
            bool isZero = false;
            // A zero-width bar is still recorded but skips the fill and line bounds set by
            // ShrinkLabelBounds.
            if (barWidth == 0f)
            {
                isZero = true;
            }

            DataLabel4 label = series.GetDataLabel();
            PointF anchor = new PointF(baseX, top + barHeight / 2f);
            float labelWidth = 0f;
            float labelHeight = 0f;
            if (label != null)
            {
                // tickInterval is the pixel distance between value-axis labels. Sizes below divide
                // by the major unit to turn value units into pixels. With fewer than two labels
                // every size is zero.
                double tickInterval = valueAxis.Labels.Count > 1 ? (double)plotArea.Height / (valueAxis.Labels.Count - 1) : 0d;
                switch (label.GetPosition())
                {
                    case LabelPosition2.CUSTOM:
                        // When reading the height throws, size keeps the width read above. A list
                        // shorter than the point index gives zero.
                        double size = 0d;
                        try
                        {
                            size = label.GetWidths().Count <= index ? 0d : Convert.ToDouble(label.GetWidths()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }

                        // Rounds through a string into a float. If parsing fails, TryParse leaves
                        // the size at zero.
                        float.TryParse((tickInterval * (size / valueAxis.GetMajorUnit())).ToString(), out labelWidth);
                        try
                        {
                            size = label.GetHeights().Count <= index ? 0d : Convert.ToDouble(label.GetHeights()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }

                        float.TryParse((tickInterval * (size / valueAxis.GetMajorUnit())).ToString(), out labelHeight);
                        break;
                    case LabelPosition2.FIXED:
                        float.TryParse((tickInterval * (label.GetScale() / valueAxis.GetMajorUnit())).ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    case LabelPosition2.PROPORTIONAL:
                        float.TryParse((tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (label.GetScale() / 100d))).ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    case LabelPosition2.AVERAGE:
                        float.TryParse((tickInterval * (average * label.GetScale() / valueAxis.GetMajorUnit())).ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        // The AVERAGE position puts the label's vertical position at the series
                        // average instead of at the bar's centre line.
                        float labelTop = (float)(average / (maximum - minimum) * plotArea.Height) - plotArea.Y / categoryCount;
                        if (valueAxis.IsReversed())
                        {
                            anchor.X += barWidth;
                        }
                        else
                        {
                            anchor.X -= barWidth;
                        }

                        label.SetBounds(new PointF(anchor.X, labelTop), labelWidth, labelHeight);
                        break;
                    case LabelPosition2.AUTO:
                        // AUTO labels are 1.2 tick intervals wide in plots at least as wide as
                        // tall, and 0.8 in taller plots.
                        if (plotArea.Height <= plotArea.Width)
                        {
                            labelWidth = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            labelWidth = (float)(tickInterval * 0.8);
                        }

                        labelHeight = labelWidth;
                        break;
                }

                // Every position except AVERAGE, which set its bounds above, anchors the label at
                // the bar's far end. The shift direction follows value-axis reversal.
                if (label.GetPosition() != LabelPosition2.AVERAGE)
                {
                    if (valueAxis.IsReversed())
                    {
                        anchor.X += barWidth;
                    }
                    else
                    {
                        anchor.X -= barWidth;
                    }

                    label.SetBounds(anchor, labelWidth, labelHeight);
                }
            }

            // A positive width means the bar extends left of baseX on a normal axis and right of
            // it on a reversed one. A negative width is flipped and grows the other way.
            float left = baseX;
            if (valueAxis.IsReversed())
            {
                if (barWidth < 0f)
                {
                    barWidth = -barWidth;
                    left -= barWidth;
                }
            }
            else
            {
                if (barWidth < 0f)
                {
                    barWidth = -barWidth;
                }
                else
                {
                    left -= barWidth;
                }
            }

            // The extra pixel of width is kept. The right edge is only trimmed when it runs more
            // than one pixel past the plot.
            RectangleF bounds = new RectangleF(left, top, barWidth + 1f, barHeight);
            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = plotArea.X;
            }

            if (bounds.Right > plotArea.Right + 1)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }

            // Bars entirely above or below the plot get no entry. Only one vertical edge is
            // clipped, top first.
            if (bounds.Bottom >= plotArea.Y && bounds.Y <= plotArea.Bottom)
            {
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = plotArea.Y;
                }
                else if (bounds.Bottom > plotArea.Bottom)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Keeps a bar only if roughly a third of its height is still visible. For
                // barHeight 28.57 the clipped height must be at least 8.19.
                if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                {
                    if (!isZero)
                    {
                        ShrinkLabelBounds(context, point, bounds, baseX, valueAxis);
                    }

                    object[] entry = new object[4];
                    bool isPositive;
                    // A bar starting left of baseX counts as negative. A zero value counts as
                    // positive unless the value axis is reversed.
                    if (bounds.X < baseX)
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

                    entry[0] = seriesId;
                    entry[1] = index;
                    entry[2] = bounds;
                    entry[3] = isPositive;
                    result.Add(entry);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// bounds is a struct copy, so shrinking it by half the line width changes only the line
    /// bounds. The fill bounds and the caller's rectangle are unaffected.
    /// </summary>
    private static void ShrinkLabelBounds(RenderContext2 context, DataPoint3 point, RectangleF bounds, float baseX, AxisScale valueAxis)
    {
        ChartLabelLayout2.ApplyDefaultFormat(point);
        // Fill bounds are set only when the fill type is nonzero.
        if (point.GetFill().GetFillType() != 0)
        {
            point.GetFill().SetBounds(bounds);
        }

        bounds.Width -= point.GetLine().ComputeWidth() / 2f;
        bounds.Height -= point.GetLine().ComputeWidth() / 2f;
        point.GetLine().SetBounds(bounds);
    }

    /// <summary>
    /// Each entry must be an object array of int, int, RectangleF and bool in that order, as built
    /// by ArrangeChartLabels. Nothing is drawn when the plot area is empty.
    /// </summary>
    internal static void DrawLabelList(RenderContext2 context, ChartModel2 model, Rectangle plotArea, ArrayList entries)
    {
        if (MathHelper.IsEmpty(plotArea))
        {
            return;
        }

        ChartBuilder builder = model.GetChartBuilder();
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            bool isPositive = (bool)entry[3];
            ChartSeries3 series = builder.GetSeries(seriesIndex);
            ChartGrouping grouping = series.GetGrouping();
            AxisScale axis;
            if (grouping != ChartGrouping.CLUSTERED)
            {
                axis = model.GetCategoryAxis();
            }
            else
            {
                axis = model.GetSecondaryCategoryAxis();
            }

            PlaceLabel(context, axis, builder, seriesIndex, pointIndex, bounds, isPositive, plotArea.Width);
        }
    }

    /// <summary>
    /// The label is measured first, then centred vertically on the bar. Its horizontal position
    /// depends on the label position and the bar's direction.
    /// </summary>
    private static void PlaceLabel(RenderContext2 context, AxisScale axis, ChartBuilder builder, int seriesIndex, int pointIndex, RectangleF bounds, bool isPositive, int plotWidth)
    {
        ChartSeries3 series = builder.GetSeries(seriesIndex);
        ChartElement label = builder.GetSeries(seriesIndex).GetPoints().GetItem(pointIndex).GetLabel();
        SizeF size = TextFormatter.MeasureLabel(context, axis, builder, seriesIndex, pointIndex, plotWidth);
        float x = 0f;
        float y = bounds.Y + (bounds.Height - size.Height) / 2f;
        // INSIDE_BASE and INSIDE_END swap sides for negative bars. Any other position puts the
        // label outside the bar's end: 5 pixels past the right edge, or flush against the left
        // edge.
        switch (label.GetPosition())
        {
            case LabelPosition.CENTER:
                x = bounds.X + bounds.Width / 2f - size.Width / 2f;
                break;
            case LabelPosition.INSIDE_BASE:
                if (isPositive)
                {
                    x = bounds.X + 5;
                }
                else
                {
                    x = bounds.X + bounds.Width - size.Width;
                }

                break;
            case LabelPosition.INSIDE_END:
                if (isPositive)
                {
                    x = bounds.X + bounds.Width - size.Width - 1;
                }
                else
                {
                    x = bounds.X + 6;
                }

                break;
            default:
                if (isPositive)
                {
                    x = bounds.X + bounds.Width + 5;
                }
                else
                {
                    x = bounds.X - size.Width;
                }

                break;
        }

        // Pushes the label so it keeps LabelPadding from the bar's start edge. For a positive bar
        // at X 100 with x computed as 98, x becomes 100 plus the padding.
        if (isPositive)
        {
            if (x - TextFormatter.LabelPadding < bounds.X)
            {
                x += bounds.X - (x - TextFormatter.LabelPadding);
            }
        }
        else
        {
            if (x + TextFormatter.LabelPadding + size.Width > bounds.Right)
            {
                x -= x + TextFormatter.LabelPadding + size.Width - bounds.Right;
            }
        }

        // Update may move the layout, so drawing and the overlap test use ActualBounds rather than
        // the rounded rectangle.
        label.GetLayout().Bounds = new Rectangle(MathHelper.Round(x), MathHelper.Round(y), MathHelper.ToInt(size.Width), MathHelper.ToInt(size.Height));
        label.GetLayout().Update();
        TextFormatter.DrawLabel(context, axis, builder, seriesIndex, pointIndex, label.GetLayout().ActualBounds);
        bool drawLeader = true;
        Rectangle barBounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        PointF leaderStart = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        // No leader line when the drawn label overlaps the bar, truncated to whole pixels. A line
        // also needs the series to enable leader lines and the label not to be fixed in both X and
        // Y.
        if (label.GetLayout().ActualBounds.IntersectsWith(barBounds))
        {
            drawLeader = false;
        }

        if (drawLeader && series.HasLeaderLines())
        {
            if (!label.GetLayout().IsXFixed() || !label.GetLayout().IsYFixed())
            {
                ChartLayoutHelper2.DrawLeaderLine(context, (OutlineFormat)series.GetLeaderLineFormat(), label.GetLayout().ActualBounds, leaderStart, 8f);
            }
        }
    }
}
