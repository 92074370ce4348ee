/*
 * Lays out the line series of one axis group on a category axis and positions data labels around
 * points. LayoutSeriesLabels works in three passes: it first turns every line series into a list
 * of pixel points, one entry per category and null where a point is empty, while also registering
 * error bars, drop lines and the given series' lines. A second pass compares those lists category
 * by category to add high-low lines and up/down bars, and a third writes the recorded positions
 * into the given series' markers. LayoutPointLabels places, renders and optionally leader-lines
 * one data label relative to an anchor point, such as a position from the returned list. Date
 * category axes go to BuildSeriesCommands instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
    internal static ArrayList LayoutSeriesLabels(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseY, double minValue, int categoryCount)
    {
        ChartModel chart = series.GetChart();
        // These two chart types pick which series the builder returns for the group, so only line
        // series take part in the high-low and up/down comparisons.
        ChartType_Chart[] lineTypes = new ChartType_Chart[2];
        lineTypes[0] = ChartType_Chart.Line;
        lineTypes[1] = ChartType_Chart.LineWithDataMarkers;
        AxisGroup group = series.GetAxisGroup();

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        // Secondary-group series read both axes from the secondary set; any other group uses the
        // primary axes.
        if (group == AxisGroup.Secondary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
        }

        // Date category axes skip this layout entirely, and minValue is narrowed to float for that
        // call.
        if (categoryAxis.GetCategoryType() == LabelPosition.Date)
        {
            return BuildSeriesCommands(context, series, bounds, baseY, (float)minValue);
        }

        ChartBuilder builder = chart.GetChartBuilder();
        // Gap width is a percentage, so 150 becomes 1.5; it is only used to size up/down bars.
        float gapRatio = series.GetGapWidth() / 100f;

        // On a logarithmic value axis the range ends and minValue are converted to log scale
        // before the offset fraction is formed.
        double axisMax = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double axisMin = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(minValue) : minValue;

        bool hasDropLines = series.HasDropLines();
        AxisOwner dropLines = series.GetDropLines();
        AxisOwner highLowLines = series.GetHighLowLines();
        LabelBounds upBars = series.GetUpBars();
        LabelBounds downBars = series.GetDownBars();
        ArrayList markerPositions = new ArrayList();

        // When points sit between tick marks, each category gets a whole slot; otherwise points
        // sit on the ticks and n categories span n-1 intervals. Example: 5 categories over 400 px
        // give 80 px slots between ticks, or 100 px on ticks. One category would give 0, so it is
        // raised to 1 to keep the division below finite.
        int slotCount;
        if (categoryAxis.IsCrossBetween() || chart.HasBarSeries())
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

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList seriesPoints = new ArrayList();
        IList lineSeries = builder.GetSeries(group, lineTypes);

        // Every line series is laid out so the later per-category pass can compare them, but only
        // the series passed in draws lines, adds bars, drop lines and marker entries.
        for (int s = 0; s < lineSeries.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)lineSeries[s];
            builder.GetSeries(current, group, lineTypes);
            int seriesIndex = current.GetIndex();
            ArrayList points = new ArrayList();
            DataPointCollection2 dataPoints = current.GetPoints();

            double average = 0d;
            int averagedCount = 0;
            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint point = dataPoints.GetPoint(p);
                if (point != null && !point.IsEmpty())
                {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            // Divides by the number of non-empty points. The average is only used to place the
            // standard-deviation bar.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            // Empty or missing points still add a null entry so list index equals category index,
            // which the second pass relies on.
            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint point = dataPoints.GetPoint(p);
                if (point == null || point.IsEmpty())
                {
                    points.Add(null);
                    continue;
                }

                // X starts one pixel into the slot and, between ticks, moves to its centre.
                // Example: slotWidth 80 and p 2 give 161, plus 40 gives 201, then bounds.X is
                // added, or on a reversed axis it is subtracted from the right edge.
                double x = (float)slotWidth * p + 1f;
                if (categoryAxis.IsCrossBetween() || chart.HasBarSeries())
                {
                    x += (float)(slotWidth / 2d);
                }

                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }

                double y = baseY;
                double value = point.GetValue();
                // Pixel distance of the value above minValue as a share of the axis range.
                // Example: value 30, minValue 0, axis 0 to 60, height 200 gives 100 px.
                double offset = (value - minValue) / (axisMax - axisMin) * bounds.Height;
                SeriesFormat errorBars = series.GetErrorBars();
                PointF barPoint = new PointF((float)x, baseY);
                float plus = 0f;
                float minus = 0f;

                if (errorBars != null)
                {
                    // Pixels per tick interval; with fewer than two tick values this is 0, which
                    // makes every error bar size 0 except for the StandardDeviation bar's averaged
                    // position.
                    double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        // Custom amounts are read per point index, with a missing index counting
                        // as 0, then converted to ticks by dividing by the major unit. Example:
                        // amount 5, major unit 10, tickInterval 40 gives 20 px. If the minus
                        // conversion throws, custom still holds the plus amount.
                        case TabStop.Custom:
                            double custom = 0d;
                            try
                            {
                                custom = errorBars.GetPlusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double plusSize = tickInterval * (custom / valueAxis.GetMajorUnit());
                            // A string that fails to parse leaves plus at 0.
                            float.TryParse(plusSize.ToString(), out plus);

                            try
                            {
                                custom = errorBars.GetMinusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double minusSize = tickInterval * (custom / valueAxis.GetMajorUnit());
                            float.TryParse(minusSize.ToString(), out minus);
                            break;

                        case TabStop.FixedValue:
                            double fixedSize = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(fixedSize.ToString(), out plus);
                            minus = plus;
                            break;

                        // The percentage is taken of this point's value. Example: value 50 at 10
                        // percent is 5, over major unit 10 is half a tick, so 20 px at a 40 px
                        // interval.
                        case TabStop.Percentage:
                            double percentSize = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                            float.TryParse(percentSize.ToString(), out plus);
                            minus = plus;
                            break;

                        // The amount is used directly as a number of tick intervals, and the bar
                        // is placed at the y of the series average rather than at the point,
                        // sharing only the point's x.
                        case TabStop.StandardDeviation:
                            double deviationSize = tickInterval * errorBars.GetAmount();
                            float.TryParse(deviationSize.ToString(), out plus);
                            minus = plus;
                            float averageY = baseY - (float)((average - minValue) / (axisMax - axisMin) * bounds.Height);
                            if (valueAxis.IsReversed())
                            {
                                barPoint.Y += (float)offset;
                            }
                            else
                            {
                                barPoint.Y -= (float)offset;
                            }
                            if (current.Equals(series))
                            {
                                errorBars.AddBar(new PointF(barPoint.X, averageY), plus, minus);
                            }
                            break;

                        // Standard error bars ignore the data: they are 1.2 tick intervals on a
                        // plot no taller than it is wide and 0.8 otherwise.
                        case TabStop.StandardError:
                            if (bounds.Height <= bounds.Width)
                            {
                                plus = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plus = (float)(tickInterval * 0.8);
                            }
                            minus = plus;
                            break;
                    }

                    // For the other types the bar is anchored at the point itself, moved the same
                    // way as y below.
                    if (errorBars.GetValueType() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            barPoint.Y += (float)offset;
                        }
                        else
                        {
                            barPoint.Y -= (float)offset;
                        }
                    }
                }

                if (current.Equals(series) && errorBars != null && errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    errorBars.AddBar(barPoint, plus, minus);
                }

                // A reversed value axis places larger values lower, so the offset is added instead
                // of subtracted.
                if (valueAxis.IsReversed())
                {
                    y += offset;
                }
                else
                {
                    y -= offset;
                }

                PointF position = new PointF((float)x, (float)y);
                points.Add(position);

                // Each entry stores series index, point index, position and category axis in that
                // order; the marker pass reads them back by position.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        dropLines.AddLine((float)x, (float)y, (float)x, baseY);
                    }
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = p;
                    entry[2] = position;
                    entry[3] = categoryAxis;
                    markerPositions.Add(entry);
                }
            }

            // points holds one entry per category, nulls included, so lines are drawn whenever
            // there are at least two categories.
            if (current.Equals(series) && points.Count > 1)
            {
                DrawSeriesLines(context, series, points, bounds);
            }
            seriesPoints.Add(points);
        }

        // Second pass: for each category it scans the series lists, skipping null entries, and
        // takes x from the last series with a point there.
        for (int p = 0; p < categoryCount; p++)
        {
            bool hasHigh = false;
            bool hasLow = false;
            float high = 0f;
            float low = 0f;
            float x = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float first = 0f;
            float last = 0f;

            for (int s = 0; s < seriesPoints.Count; s++)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count <= p || points[p] == null)
                {
                    continue;
                }

                PointF position = (PointF)points[p];
                x = position.X;

                // high ends up as the largest screen Y and low as the smallest; a high-low line
                // needs at least two series with a point in this category.
                if (!hasHigh)
                {
                    high = position.Y;
                    hasHigh = true;
                }
                else if (!hasLow)
                {
                    if (high < position.Y)
                    {
                        low = high;
                        high = position.Y;
                    }
                    else
                    {
                        low = position.Y;
                    }
                    hasLow = true;
                }
                else
                {
                    if (high < position.Y)
                    {
                        high = position.Y;
                    }
                    if (low > position.Y)
                    {
                        low = position.Y;
                    }
                }

                // first comes only from series 0 and last only from the final series, so a gap in
                // either series, or a single series, leaves no up/down bar for this category.
                if (s == 0)
                {
                    first = position.Y;
                    hasFirst = true;
                }
                else if (s == seriesPoints.Count - 1)
                {
                    last = position.Y;
                    hasLast = true;
                }
            }

            if (series.HasHighLowLines() && hasHigh && hasLow)
            {
                highLowLines.AddLine(x, high, x, low);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // Bar width shrinks the slot by the gap ratio. Example: a 100 px slot with gap 1.5
                // gives 40 px.
                int barWidth = (int)(slotWidth / (1f + gapRatio));
                RectangleF barBounds = default(RectangleF);
                // A first Y at or above the last on screen produces a downBars rectangle,
                // otherwise upBars; on a non-reversed axis that means the first value is at least
                // the last.
                if (first <= last)
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = last - first;
                    barBounds.X = x - barBounds.Width / 2f;
                    barBounds.Y = first;
                    FitLabelRect(context, downBars, barBounds);
                }
                else
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = first - last;
                    barBounds.X = x - barBounds.Width / 2f;
                    barBounds.Y = last;
                    FitLabelRect(context, upBars, barBounds);
                }
            }
        }

        // Positions are written into markers only after all lines and bars are laid out, looking
        // each series up again by its stored index.
        for (int m = 0; m < markerPositions.Count; m++)
        {
            object[] entry = (object[])markerPositions[m];
            int entrySeries = (int)entry[0];
            int entryPoint = (int)entry[1];
            PointF entryPosition = (PointF)entry[2];
            builder.GetSeries(entrySeries).GetPoints().GetPoint(entryPoint).GetMarker().SetPosition(entryPosition.X, entryPosition.Y);
        }

        return markerPositions;
    }

    /// <summary>
    /// Sizes the label text, offsets it from the anchor by its position setting, lets the label
    /// frame arrange the requested rectangle, renders the text in the arranged bounds and adds a
    /// leader line if needed.
    /// </summary>
    internal static void LayoutPointLabels(RenderContext3 context, AxisScale2 axis, int seriesIndex, int pointIndex, PointF anchor, int mode)
    {
        ChartBuilder builder = axis.GetChart().GetChartBuilder();
        ChartSeries2 series = builder.GetSeries(seriesIndex);
        DataPoint point = series.GetPoints().GetPoint(pointIndex);
        DataLabel label = point.GetDataLabel();
        SizeF size = TextLayoutHelper.MeasureCell(context, axis, builder, seriesIndex, pointIndex, mode);
        float left = 0f;
        float top = 0f;
        float spacing = 4f;

        // A marker symbol pushes the label away by half its size, truncated. Example: size 7 adds
        // 3, making spacing 7.
        if (point.GetMarker().GetSymbol() != ShapeKind3.None)
        {
            spacing += (int)(point.GetMarker().GetSize() / 2f);
        }

        // Any position not matched here, including right, places the label to the right of the
        // anchor. Above and below always add the FormatVersion shift, left and right only when the
        // label has a border.
        switch (label.GetPosition())
        {
            case LabelPosition2.Center:
                left = anchor.X - size.Width / 2f;
                top = anchor.Y - size.Height / 2f;
                break;
            case LabelPosition2.Above:
                left = anchor.X - size.Width / 2f;
                top = anchor.Y - size.Height - spacing;
                top -= TextLayoutHelper.FormatVersion;
                break;
            case LabelPosition2.Below:
                left = anchor.X - size.Width / 2f;
                top = anchor.Y + spacing;
                top += TextLayoutHelper.FormatVersion;
                break;
            case LabelPosition2.Left:
                left = anchor.X - size.Width - spacing;
                top = anchor.Y - size.Height / 2f;
                if (label.HasBorder())
                {
                    left -= TextLayoutHelper.FormatVersion;
                }
                break;
            default:
                left = anchor.X + spacing;
                top = anchor.Y - size.Height / 2f;
                if (label.HasBorder())
                {
                    left += TextLayoutHelper.FormatVersion;
                }
                break;
        }

        // Flooring the corner and ceiling the size keep the integer rectangle covering the
        // measured text.
        label.GetFrame().RequestedBounds = new Rectangle(MathHelper3.FloorToInt((double)left), MathHelper3.FloorToInt((double)top), MathHelper3.CeilingToInt(size.Width), MathHelper3.CeilingToInt(size.Height));
        label.GetFrame().Arrange();
        TextLayoutHelper.RenderCell(context, axis, builder, seriesIndex, pointIndex, label.GetFrame().Bounds);

        if (series.ShowLeaderLines())
        {
            // Leader lines are drawn for manually placed or non-empty frames, and only when the
            // arranged bounds no longer contain the anchor, truncated to whole pixels.
            if (!label.GetFrame().IsAutoLayout() || !label.GetFrame().IsEmpty())
            {
                if (!label.GetFrame().Bounds.Contains(new Point((int)anchor.X, (int)anchor.Y)))
                {
                    AxisLabelLayout.DrawLeaderLine(context, (AxisOwner)series.GetLeaderLines(), label.GetFrame().Bounds, anchor, 8f);
                }
            }
        }
    }
}
