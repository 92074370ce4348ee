/*
 * Builds the rectangles for one series of a column chart and lays out the data labels for the
 * columns it returns. CalculateColumnBounds sizes each bar from the category slot width, gap width
 * and overlap, and scales its height against the value axis. It places any error bars, clips each
 * bar to the plot area and sets the point's fill and outline bounds through ClipToPlotArea. It
 * returns one object[5] entry per drawn bar: series index, point index, bounds, category axis and
 * whether the label goes above. RenderColumns unpacks entries in that same order and passes them
 * to LayoutDataLabel, so both methods must agree on the entry layout.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Each element of columns must be an object[] in the order CalculateColumnBounds produces, or
    /// the casts below throw. The label padding is the chart size times
    /// MathHelper.LabelPaddingRatio and is worked out again for every entry.
    /// </summary>
    internal static void RenderColumns(RenderContext2 context, ChartModel2 model, ArrayList columns)
    {
        for (int index = 0; index < columns.Count; index++)
        {
            object[] entry = (object[])columns[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            AxisScale axis = (AxisScale)entry[3];
            bool labelAbove = (bool)entry[4];
            int padding = (int)(model.GetChartSize() * MathHelper.LabelPaddingRatio);
            LayoutDataLabel(context, axis, seriesIndex, pointIndex, bounds, labelAbove, padding);
        }
    }

    /// <summary>
    /// Sets the fill bounds only when the fill type is not 0. A bar that runs past the plot bottom
    /// is cut back to the bottom only when it has no drawable outline. The outline rectangle then
    /// shrinks by half the outline width on each axis, so an outline 2 wide takes 1 off both width
    /// and height.
    /// </summary>
    private static void ClipToPlotArea(RenderContext2 context, DataPoint3 point, RectangleF bounds, float baseline, AxisScale valueAxis, Rectangle plotArea)
    {
        // Default colors must be resolved before the fill type is read and the bounds are set.
        ApplyDefaultFormat(point);
        if ((int)point.GetFill().GetFillType() != 0)
        {
            if (bounds.Bottom > plotArea.Bottom && !point.GetOutline().IsDrawable())
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }

            point.GetFill().SetBounds(bounds);
        }

        bounds.Width -= point.GetOutline().ComputeWidth() / 2f;
        bounds.Height -= point.GetOutline().ComputeWidth() / 2f;
        point.GetOutline().SetBounds(bounds);
    }

    /// <summary>
    /// Changes nothing when the fill is not automatic, already has a custom color, or has fill type
    /// 0. A format color index above 16 takes the fill's default color and stops there. Otherwise
    /// an empty fore color becomes white, and a visible outline is set to black.
    /// </summary>
    internal static void ApplyDefaultFormat(DataPoint3 point)
    {
        Fill2 fill = point.GetFill();
        OutlineFormat outline = point.GetOutline();
        bool isAutomatic = fill.IsAutomatic();
        if (!isAutomatic || fill.HasCustomColor() || (int)fill.GetFillType() == 0)
        {
            return;
        }

        if (point.GetFormat().GetColorIndex() > 16)
        {
            fill.SetForeColor(fill.GetDefaultColor());
            return;
        }

        Color color = fill.GetForeColor();
        if (color.IsEmpty)
        {
            fill.SetForeColor(Color.White);
        }

        if (outline.Visibility() != BorderStyle2.None)
        {
            outline.SetColor(Color.Black);
        }
    }

    /// <summary>
    /// Gap width and overlap come from the group's series format as percentages, so 150 becomes
    /// 1.5. The defaults of 0 and 1.5 apply when the group has no format.
    /// </summary>
    private static ArrayList CalculateColumnBounds(RenderContext2 context, ChartSeries3 series, Rectangle plotArea, float baseline, double crossValue)
    {
        ChartModel2 model = series.GetChartModel();
        ChartBuilder builder = model.GetBuilder();
        ChartGrouping grouping = series.GetGrouping();
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries3 format = model.GetBuilder().GetSeriesFormat(grouping);
        if (format != null)
        {
            overlap = format.GetOverlap() / 100f;
            gapWidth = format.GetGapWidth() / 100f;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        ArrayList categories;
        if (grouping == ChartGrouping.Primary)
        {
            categoryAxis = model.GetPrimaryCategoryAxis();
            valueAxis = model.GetPrimaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Primary);
            categories = ChartLayoutHelper2.CollectDescendants(model.GetBuilder().GetPrimaryCategories(), model.IsCategoryDateAxis());
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(ChartGrouping.Secondary);
            categories = ChartLayoutHelper2.CollectDescendants(model.GetBuilder().GetSecondaryCategories(), model.IsCategoryDateAxis());
        }

        // On a logarithmic axis the maximum, minimum and cross value move to log scale, so heights
        // are measured in that space.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = valueAxis.ToLogScale(crossValue);
        }

        ArrayList result = new ArrayList();
        int count = categories.Count;
        SeriesRange range = categoryAxis.GetCategoryRange();
        int axisMinimum = (int)categoryAxis.GetMinimum();
        int axisMaximum = (int)categoryAxis.GetMaximum();
        int categorySlots;
        // Between-category axes get one more slot than the category offset, so columns sit inside
        // slots. Otherwise the slot count is at least 1, which keeps the division that follows
        // from dividing by zero.
        if (categoryAxis.IsBetweenCategories() || model.HasBetweenCategories())
        {
            categorySlots = AxisLabelLayout.GetCategoryOffset(range, axisMaximum, axisMinimum, model.IsCategoryDateAxis()) + 1;
        }
        else
        {
            categorySlots = AxisLabelLayout.GetCategoryOffset(range, axisMaximum, axisMinimum, model.IsCategoryDateAxis());
            if (categorySlots == 0)
            {
                categorySlots = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)categorySlots;
        double average = 0.0;
        int averagedCount = 0;
        // The mean of visible values is used only to place standard-deviation error bars.
        for (int index = 0; index < count; index++)
        {
            DataPoint3 point = series.GetPoints().GetItem(index);
            if (point != null && !point.IsEmpty() && !point.IsHidden())
            {
                average += point.GetValue();
                averagedCount++;
            }
        }

        // The sum skips empty and hidden points and is divided by the number of points summed.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int index = 0; index < count; index++)
        {
            DataPoint3 point = series.GetPoints().GetItem(index);
            // With slotWidth 100, two series, overlap 0 and gap 1.5, barWidth is 100 / (2 + 1.5) ≈
            // 28.57 and gapSize ≈ 42.86. The first bar then starts about 21.43 + 1 past the slot
            // offset.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            int category = int.Parse(categories[index].ToString());
            category = AxisLabelLayout.NormalizeCategory(range, category, model.IsCategoryDateAxis());
            int offset = AxisLabelLayout.GetCategoryOffset(range, category, axisMinimum, model.IsCategoryDateAxis());
            float slotOffset = (float)(slotWidth * offset);
            if (!categoryAxis.IsBetweenCategories() && !model.HasBetweenCategories())
            {
                // Without between-category placement the category sits on a tick, so the slot is
                // shifted back by half its width to center on it.
                slotOffset -= (float)(slotWidth / 2.0);
            }

            float left;
            if (!categoryAxis.IsReversed())
            {
                left = plotArea.X + slotOffset + gapSize / 2f + 1f;
            }
            else
            {
                // On a reversed category axis, slots count from the right edge, and barWidth is
                // subtracted to reach the bar's left edge.
                left = plotArea.X + plotArea.Width - slotOffset - gapSize / 2f - barWidth - 1f;
            }

            int position = builder.IndexOfSeries(series, grouping, new ChartType_Chart[] { ChartType_Chart.Column });
            if (position == -1)
            {
                // A series that has no position among the group's column series ends the loop and
                // returns the entries collected so far.
                return result;
            }

            int seriesIndex = series.GetIndex();
            if (!categoryAxis.IsReversed())
            {
                // Each earlier series in the group shifts the bar by its width less the overlap,
                // so the second series moves 28.57 in the example above.
                left += position * (barWidth - overlapWidth);
            }
            else
            {
                left -= position * (barWidth - overlapWidth);
            }

            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // The height is signed. With cross 0, value 50, range 0 to 100 and plot height 200, it
            // is -100, meaning the bar rises 100 above the baseline.
            float height = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Height;
            bool isZero = height == 0f;

            DataLabel4 errorBars = series.GetErrorBars();
            PointF anchor = new PointF(left + barWidth / 2f, baseline);
            float minus = 0f;
            float plus = 0f;
            if (errorBars != null)
            {
                // One tick interval in pixels, used to turn error amounts in axis units into
                // lengths. For example, a height of 200 with 6 ticks gives 40.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0.0;
                switch (errorBars.GetPosition())
                {
                    case LabelPosition2.Custom:
                    {
                        double customValue = 0.0;
                        try
                        {
                            // A missing index gives 0. A value that fails to convert is logged and
                            // leaves customValue as it was.
                            customValue = errorBars.GetMinusValues().Count <= index ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }

                        // With tickInterval 40, a value of 5 and a major unit of 10, the bar
                        // reaches 20 pixels. float.TryParse leaves 0 when the text does not parse.
                        double minusLength = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        float.TryParse(minusLength.ToString(), out minus);
                        try
                        {
                            customValue = errorBars.GetPlusValues().Count <= index ? 0.0 : Convert.ToDouble(errorBars.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }

                        double plusLength = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        float.TryParse(plusLength.ToString(), out plus);
                        break;
                    }
                    case LabelPosition2.FixedValue:
                    {
                        double length = tickInterval * (errorBars.GetScale() / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out minus);
                        plus = minus;
                        break;
                    }
                    case LabelPosition2.Percentage:
                    {
                        double length = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetScale() / 100.0));
                        float.TryParse(length.ToString(), out minus);
                        plus = minus;
                        break;
                    }
                    case LabelPosition2.StandardDeviation:
                    {
                        double length = tickInterval * errorBars.GetScale();
                        float.TryParse(length.ToString(), out minus);
                        plus = minus;
                        // Standard-deviation bars are centered on the series mean rather than the
                        // bar top, and are placed here.
                        float meanY = baseline - (float)((average - crossValue) / (maximum - minimum) * plotArea.Height);
                        errorBars.Place(new PointF(anchor.X, meanY), minus, plus);
                        break;
                    }
                    case LabelPosition2.StandardError:
                        if (plotArea.Height <= plotArea.Width)
                        {
                            minus = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            minus = (float)(tickInterval * 0.8);
                        }

                        plus = minus;
                        break;
                    default:
                        break;
                }

                // The other error-bar kinds are anchored at the bar end, found by moving the
                // baseline by the signed height.
                if (errorBars.GetPosition() != LabelPosition2.StandardDeviation)
                {
                    if (valueAxis.IsReversed())
                    {
                        anchor.Y -= height;
                    }
                    else
                    {
                        anchor.Y += height;
                    }

                    errorBars.Place(anchor, minus, plus);
                }
            }

            // Here the height is made positive and top becomes the upper edge. On a normal axis a
            // negative height, meaning a value above the cross, moves top up by that amount.
            float top = baseline;
            if (valueAxis.IsReversed())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            // One pixel is added to the height so the bar meets the baseline.
            RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = plotArea.Y;
            }

            // A one-pixel tolerance lets the bar's bottom go slightly past the plot bottom before
            // it is trimmed.
            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }

            // A bar lying wholly outside the plot horizontally yields no entry.
            if (bounds.Right < plotArea.X || bounds.Left > plotArea.Right)
            {
                continue;
            }

            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = plotArea.X;
            }
            else if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }

            // A bar clipped to less than about a third of its width is dropped. With barWidth
            // 28.57, the threshold is 27.57 / 3 ≈ 9.19 for width + 1.
            if (bounds.Width + 1f < (barWidth - 1f) / 3f)
            {
                continue;
            }

            // Zero-height bars skip ClipToPlotArea, so their fill and outline bounds are not set.
            if (!isZero)
            {
                ClipToPlotArea(context, point, bounds, baseline, valueAxis, plotArea);
            }

            // A bar whose top lies above the baseline gets its label above. A zero value puts the
            // label above unless the value axis is reversed.
            bool labelAbove;
            if (bounds.Y < baseline)
            {
                labelAbove = true;
            }
            else if (value == 0.0)
            {
                labelAbove = !valueAxis.IsReversed();
            }
            else
            {
                labelAbove = false;
            }

            result.Add(new object[5] { seriesIndex, index, bounds, categoryAxis, labelAbove });
        }

        return result;
    }
}
