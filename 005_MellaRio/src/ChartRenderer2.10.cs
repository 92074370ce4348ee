/*
 * Lays out the bars of one series in a percent-stacked bar chart inside a plot rectangle. The
 * method picks primary or secondary axes from the series, and hands time-based category axes to
 * LayoutBars. For each sample it takes the horizontal slot from the cluster count, overlap and gap
 * width. The vertical extent comes from the sample's share of the absolute sum of all stacked
 * series at that category. Along the way it places error bars, clips each bar to the bounds, draws
 * it with DrawLabelCell and passes series-line segments to MergeSegments.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Returns a list of five-element object arrays: series index, sample index, clipped
    /// RectangleF, category axis and an above-zero flag. The list is empty when the series is not
    /// found among the percent-stacked series on its axis.
    /// </summary>
    internal static ArrayList LayoutPercentBars(RenderContext context, DataSeries series, Rectangle bounds, int categoryCount)
    {
        ChartModel2 chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        TokenKind chartKind = TokenKind.PercentStacked;
        SeriesCollection allSeries = chart.GetSeries();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        int clusterCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            clusterCount = allSeries.CountClusters(AxisKind.Primary, chartKind);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            clusterCount = allSeries.CountClusters(AxisKind.Secondary, chartKind);
        }

        if (categoryAxis.GetKind() == ScaleKind2.Time)
        {
            return LayoutBars(context, series, bounds);
        }

        float zeroLine;
        if (valueAxis.IsReversed())
        {
            // The zero line sits max/(max-min) of the height from the top, or from the bottom when
            // reversed. With min -50, max 100 and height 300, that is 100/150*300 = 200 pixels.
            zeroLine = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        // Overlap and gap width are stored as percentages and become fractions of one bar width
        // here.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        int categoryTotal = categoryCount;
        if (categoryAxis.HasMaximum)
        {
            categoryTotal = (int)categoryAxis.GetMaximum();
        }

        // Categories sitting on tick marks span n-1 intervals, so a lone category is clamped to
        // one slot to avoid dividing by zero.
        if (categoryAxis.IsHidden() || chart.IsCrossBetween())
        {
            slotCount = categoryTotal;
        }
        else
        {
            slotCount = categoryTotal - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        IList stackedSeries = allSeries.FindSeries(axisKind, new TokenKind[] { chartKind });
        // Position is this series' rank among percent-stacked series on the same axis. It sets the
        // horizontal offset and decides which earlier series stack beneath this one.
        int position = allSeries.IndexOf(series, axisKind, new TokenKind[] { chartKind });
        if (position == -1)
        {
            return result;
        }

        int seriesIndex = series.GetIndex();
        SampleCollection samples = series.GetSamples();
        ArrayList segments = new ArrayList();
        for (int index = 0; index < samples.Count; index++)
        {
            DataPoint3 point = samples.GetSample(index);
            // Worked example: slot 120, two clusters, overlap 0.5 and gap 1.5 give 120/(2-0.5+1.5)
            // = 40 pixels per bar.
            float barWidth = (float)slotWidth / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            float offset = position * (barWidth - overlapWidth);
            float left = (float)slotWidth * index + gapSpace / 2f + offset;
            if (!categoryAxis.IsHidden() && !chart.IsCrossBetween())
            {
                // Without cross-between, slots are centred on tick marks, so the bar shifts back
                // by half a slot.
                left -= (float)(slotWidth / 2d);
            }

            if (categoryAxis.IsReversed())
            {
                // A reversed category axis mirrors the bar within the bounds, so the right edge
                // becomes the starting side.
                left = bounds.X + bounds.Width - left - barWidth;
            }
            else
            {
                left = bounds.X + left;
            }

            ArrayList pointSegments = new ArrayList();
            double value = point.GetValue();
            // Only earlier series with the same sign are added, so positive and negative stacks
            // grow apart. A zero value takes the positive branch, where earlier zeros are ignored;
            // for negatives, earlier zeros are included.
            double stackTotal = value;
            double absoluteSum = 0d;
            if (value >= 0d)
            {
                for (int k = 0; k < position; k++)
                {
                    DataPoint3 other = ((DataSeries)stackedSeries[k]).GetSamples().GetSample(index);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        if (otherValue > 0d)
                        {
                            stackTotal += otherValue;
                        }
                    }
                }
            }
            else
            {
                for (int k = 0; k < position; k++)
                {
                    DataPoint3 other = ((DataSeries)stackedSeries[k]).GetSamples().GetSample(index);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        if (otherValue <= 0d)
                        {
                            stackTotal += otherValue;
                        }
                    }
                }
            }

            // The sum of magnitudes across every stacked series is the 100% denominator for this
            // category.
            for (int k = 0; k < stackedSeries.Count; k++)
            {
                DataPoint3 other = ((DataSeries)stackedSeries[k]).GetSamples().GetSample(index);
                if (other != null)
                {
                    absoluteSum += Math.Abs(other.GetValue());
                }
            }

            if (absoluteSum == 0d)
            {
                // An all-zero category produces no bar, no error bar and no MergeSegments call.
                continue;
            }

            // Example: value 30, stack total 50 and absolute sum 200 give 15% and 25%. On a 0–100
            // axis 300 pixels tall, that is height 45 and stack end 75.
            float height = (float)Math.Abs(value) * 100f / (float)absoluteSum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            float top = (float)Math.Abs(stackTotal) * 100f / (float)absoluteSum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            bool isEmpty = false;
            if (height == 0f)
            {
                isEmpty = true;
            }

            Axis errorBars = series.GetErrorBars();
            if (errorBars != null && errorBars.GetKind() != ScaleKind.None)
            {
                // The anchor starts on the zero line, centred on the bar, and is later moved by
                // the stack end in the direction the bar grows.
                PointF anchor = new PointF(left + barWidth / 2f, zeroLine);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Custom amounts are read per index and default to 0 when a list is shorter. Fixed
                // uses one amount both ways, and Percentage is relative to this value's magnitude.
                switch (errorBars.GetLabelPosition())
                {
                    case LabelPosition.Custom:
                        if (errorBars.GetPlusValues().Count > index)
                        {
                            plus = errorBars.ToDouble(errorBars.GetPlusValues()[index]);
                        }
                        else
                        {
                            plus = 0d;
                        }

                        if (errorBars.GetMinusValues().Count > index)
                        {
                            minus = errorBars.ToDouble(errorBars.GetMinusValues()[index]);
                        }
                        else
                        {
                            minus = 0d;
                        }
                        break;
                    case LabelPosition.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // Error amounts are rescaled to percent of the category total, matching the bar
                // heights.
                minus = absoluteSum != 0d ? minus * 100d / absoluteSum : 0d;
                plus = absoluteSum != 0d ? plus * 100d / absoluteSum : 0d;
                plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        anchor.Y -= top;
                    }
                    else
                    {
                        anchor.Y += top;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        anchor.Y += top;
                    }
                    else
                    {
                        anchor.Y -= top;
                    }
                }

                errorBars.Place(anchor, plusLength, minusLength);
            }

            // This converts the stack-end distance into a screen Y for the bar's upper edge. Bars
            // growing away from the top start at zero plus stack end minus height.
            if (valueAxis.IsReversed())
            {
                if (value < 0d)
                {
                    top = zeroLine - top;
                }
                else
                {
                    top = zeroLine + top - height;
                }
            }
            else
            {
                if (value < 0d)
                {
                    top = zeroLine + top - height;
                }
                else
                {
                    top = zeroLine - top;
                }
            }

            if (point.GetFormat().HasBorder())
            {
                // Together with the +1 below, bordered bars keep their computed height and
                // unbordered bars gain one pixel.
                height--;
            }

            RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
            // Vertical clipping trims the part above the bounds. The bottom gets one pixel of
            // tolerance before trimming.
            if (bar.Y < bounds.Y)
            {
                bar.Height -= bounds.Y - bar.Y;
                bar.Y = bounds.Y;
            }

            if (bar.Bottom > bounds.Bottom + 1)
            {
                bar.Height -= bar.Bottom - bounds.Bottom;
            }

            // Bars fully outside horizontally are skipped. Otherwise only the overhanging side is
            // trimmed.
            if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
            {
                if (bar.X < bounds.X)
                {
                    bar.Width -= bounds.X - bar.X;
                    bar.X = bounds.X;
                }
                else if (bar.Right > bounds.Right)
                {
                    bar.Width -= bar.Right - bounds.Right;
                }

                // Bars clipped to under roughly a third of full width are neither drawn nor
                // reported. With barWidth 40, the clipped width must reach 12.
                if (bar.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    // Zero-height bars are not drawn but can still be reported.
                    if (!isEmpty)
                    {
                        DrawLabelCell(context, point, bar, chart.GetColorScheme(series.GetStyle()).GetColor(seriesIndex), zeroLine, valueAxis);
                    }

                    object[] info = new object[5];
                    bool above;
                    // The bar's midpoint against the zero line decides the flag. Zero values fall
                    // back to axis orientation.
                    if (bar.Y + bar.Height / 2f < zeroLine)
                    {
                        above = true;
                    }
                    else if (value != 0d)
                    {
                        above = false;
                    }
                    else
                    {
                        above = !valueAxis.IsReversed();
                    }

                    info[0] = seriesIndex;
                    info[1] = index;
                    info[2] = bar;
                    info[3] = categoryAxis;
                    info[4] = above;
                    // Hidden points are drawn but left out of the returned list.
                    if (!point.IsHidden())
                    {
                        result.Add(info);
                    }

                    if (series.HasSeriesLines())
                    {
                        // Segments are stored as pairs of rectangle and above flag.
                        pointSegments.Add(bar);
                        pointSegments.Add(above);
                    }
                }
            }

            // The running segment list is passed by reference with this point's segments. That
            // list is empty when series lines are off or the bar was dropped.
            MergeSegments(context, series, ref segments, pointSegments);
        }

        return result;
    }
}
