/*
 * Lays out and draws the horizontal bars of one stacked bar series inside a plot rectangle, and
 * returns entries describing each drawn bar. CollectBarRects picks the primary or secondary axes
 * from the series' axis group and finds the pixel x of value zero. For each point it then works
 * out the bar's vertical slot and its stacked horizontal extent, draws any error bar, clips the
 * rectangle to the plot area, and draws the bar frame. DrawSeriesLine is called once per point, in
 * point order, and receives a previous-bar list by ref that carries state between iterations so
 * consecutive bars can be joined. Each returned entry is an object[4] holding the color index, the
 * point index, the bar RectangleF and a flag for whether the bar extends right of zero.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an empty list when the series is not among the stacked bar series of its group.
    /// Otherwise it holds one entry per non-empty point whose clipped bar stays tall enough to be
    /// drawn.
    /// </summary>
    internal static ArrayList CollectBarRects(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle plotArea, int categoryCount)
    {
        AxisGroup axisGroup = series.GetAxisGroup();
        // The type is fixed, so series counting, slot offsets and stacking only consider stacked
        // bar series in the same axis group.
        ChartType_Chart chartType = ChartType_Chart.BarStacked;
        ChartBuilder allSeries = chart.GetSeries();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int seriesCount;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = allSeries.CountSeries(AxisGroup.Primary, chartType);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = allSeries.CountSeries(AxisGroup.Secondary, chartType);
        }

        // zeroX is where value 0 falls. For example, with Min -50, Max 150 and a plot at X 0,
        // width 200: not reversed gives 200 - 150/200*200 = 50, while reversed (max on the left)
        // gives 0 + 150 = 150.
        float zeroX = 0f;
        if (valueAxis.IsReversed())
        {
            zeroX = plotArea.X + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
        }
        else
        {
            zeroX = plotArea.Right - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
        }

        // With low label positioning, the whole result comes from LayoutBarLabels, and none of the
        // drawing below runs.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Low)
        {
            return LayoutBarLabels(context, chart, series, plotArea, zeroX);
        }

        double minValue = valueAxis.MinValue;
        double maxValue = valueAxis.MaxValue;
        // Overlap and gap width arrive as percentages and are turned into fractions of a bar
        // height.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // Between ticks, each category owns a full slot. On ticks, n categories span n-1
        // intervals. A single category is clamped to one slot so the division below is not by
        // zero.
        if (categoryAxis.IsBetweenTicks() || chart.IsCategoryBetween())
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

        double categoryHeight = (double)plotArea.Height / (double)slotCount;
        IList sameTypeSeries = allSeries.GetSeriesByType(axisGroup, new ChartType_Chart[] { chartType });
        // A result of -1 means the series is not in the stacked list for this group, so nothing is
        // laid out.
        int seriesIndex = allSeries.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
        if (seriesIndex == -1)
        {
            return result;
        }

        int colorIndex = series.GetIndex();
        PointCollection points = series.GetPoints();
        ArrayList previousBar = new ArrayList();

        // Non-empty values are summed but divided by the full point count, so empty points pull
        // the average down. For example, 2, 4 and one empty point give 6/3 = 2.
        double average = 0d;
        for (int p = 0; p < points.Count; p++)
        {
            DataPoint2 item = series.GetPoints().GetItem(p);
            if (item != null && !item.IsEmpty())
            {
                average += item.GetValue();
            }
        }
        average /= points.Count;

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.GetItem(index);
            // For example, with a category height of 60, two series, overlap 100% and gap 150%,
            // the bar height is 60/(2-1+1.5) = 24. The offset is then seriesIndex*(24-24) = 0, so
            // stacked series share one row, and top = 60*index + 18.
            float barHeight = (float)categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)categoryHeight * index + gapHeight / 2f + offset;
            // Categories on ticks are centered on the tick, so the slot is shifted back by half
            // its height.
            if (!categoryAxis.IsBetweenTicks() && !chart.IsCategoryBetween())
            {
                top -= (float)(categoryHeight / 2d);
            }
            // If the category axis is not reversed, category 0 sits at the bottom, so top is
            // measured up from the bottom edge and the bar's own height is subtracted.
            if (categoryAxis.IsReversed())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            ArrayList currentBar = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedValue = value;
                // Positive values stack on the positive values of earlier series, and negative
                // values stack on the zero-or-negative values of earlier series. For example, with
                // earlier values 3 and -2, a value of 5 gives a stacked value of 8.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint2 below = ((ChartSeries2)sameTypeSeries[k]).GetPoints().GetItem(index);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint2 below = ((ChartSeries2)sameTypeSeries[k]).GetPoints().GetItem(index);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }

                // barWidth is this segment's pixel width. left starts as the pixel distance from
                // zero to the far end of the stack. For example, over a range of 200 mapped to 200
                // px, a value of 5 stacked to 8 gives widths 5 and 8.
                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
                float left = (float)Math.Abs(stackedValue) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * plotArea.Width;
                bool isZero = false;
                if (barWidth == 0f)
                {
                    isZero = true;
                }

                DataLabel2 errorBar = series.GetErrorBar();
                PointF barEnd = new PointF(zeroX, top + barHeight / 2f);
                float plus = 0f;
                float minus = 0f;
                if (errorBar != null)
                {
                    // Error lengths are scaled by the pixel spacing between value ticks per major
                    // unit. With fewer than two ticks, the spacing is 0 and every error length
                    // comes out 0.
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)plotArea.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (errorBar.ValueType())
                    {
                        case TabStop.Custom:
                        {
                            double errorValue = 0d;
                            try
                            {
                                // A missing plus value counts as 0. If the conversion throws, the
                                // error is logged and errorValue keeps its earlier value.
                                errorValue = errorBar.PlusValues().Count > index ? Convert.ToDouble(errorBar.PlusValues()[index]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double plusHeight = tickInterval * (errorValue / valueAxis.MajorUnit());
                            // The length is passed through its string form into a float. A failed
                            // parse sets it to 0.
                            float.TryParse(plusHeight.ToString(), out plus);
                            try
                            {
                                // If this conversion throws, errorValue still holds the plus
                                // value, so the minus side reuses it.
                                errorValue = errorBar.MinusValues().Count > index ? Convert.ToDouble(errorBar.MinusValues()[index]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double minusHeight = tickInterval * (errorValue / valueAxis.MajorUnit());
                            float.TryParse(minusHeight.ToString(), out minus);
                            break;
                        }
                        case TabStop.FixedValue:
                        {
                            double fixedHeight = tickInterval * (errorBar.Amount() / valueAxis.MajorUnit());
                            float.TryParse(fixedHeight.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                        case TabStop.Percentage:
                        {
                            // The length is a percentage of the point's own value, so negative
                            // values give negative lengths.
                            double percentHeight = tickInterval * (point.GetValue() / valueAxis.MajorUnit() * (errorBar.Amount() / 100d));
                            float.TryParse(percentHeight.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                        case TabStop.StandardDeviation:
                        {
                            // This case computes its own y position from the average and draws
                            // here. The check after the switch keeps it from drawing a second
                            // time.
                            double deviationHeight = tickInterval * (average * errorBar.Amount() / valueAxis.MajorUnit());
                            float.TryParse(deviationHeight.ToString(), out plus);
                            minus = plus;
                            float lineY = (float)(average / (maxValue - minValue) * plotArea.Height) - plotArea.Y / points.Count;
                            if (valueAxis.IsReversed())
                            {
                                if (value < 0d)
                                {
                                    barEnd.X += left;
                                }
                                else
                                {
                                    barEnd.X -= left;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    barEnd.X -= left;
                                }
                                else
                                {
                                    barEnd.X += left;
                                }
                            }
                            PointF deviationPoint = new PointF(barEnd.X, lineY);
                            errorBar.Draw(deviationPoint, plus, minus);
                            break;
                        }
                        case TabStop.StandardError:
                        {
                            // Standard error uses fixed multiples of the tick spacing: 1.2 when
                            // the plot is at least as wide as it is tall, and 0.8 otherwise.
                            if (plotArea.Height <= plotArea.Width)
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
                    }

                    if (errorBar.ValueType() != TabStop.StandardDeviation)
                    {
                        // The error bar anchor moves from zero to the far end of the stack. Its
                        // direction depends on the value's sign and on axis reversal.
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barEnd.X += left;
                            }
                            else
                            {
                                barEnd.X -= left;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                barEnd.X -= left;
                            }
                            else
                            {
                                barEnd.X += left;
                            }
                        }
                        errorBar.Draw(barEnd, plus, minus);
                    }
                }

                // Here the stack distance becomes the bar's left edge. For example, with zeroX 50,
                // a stack of 8 and a width of 5 (not reversed), the bar runs from 53 to 58, past
                // the earlier 3-wide piece at 50 to 53. A value of -4 stacked to -6 gives 44 to
                // 48.
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = zeroX - left;
                    }
                    else
                    {
                        left = zeroX + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = zeroX + left - barWidth;
                    }
                    else
                    {
                        left = zeroX - left;
                    }
                }

                RectangleF bar = new RectangleF(left, top, barWidth, barHeight);
                // Bars are cut at the left edge. On the right they are trimmed only when they
                // overrun by more than 1 px, and then exactly to plotArea.Right.
                if (bar.X < plotArea.X)
                {
                    bar.Width -= plotArea.X - bar.X;
                    bar.X = (float)plotArea.X;
                }
                if (bar.Right > plotArea.Right + 1)
                {
                    bar.Width -= bar.Right - plotArea.Right;
                }

                // Rows lying wholly outside the plot vertically are skipped. Otherwise only one
                // overhanging side is trimmed, the top taking priority.
                if (bar.Bottom >= plotArea.Y && bar.Y <= plotArea.Bottom)
                {
                    if (bar.Y < plotArea.Y)
                    {
                        bar.Height -= plotArea.Y - bar.Y;
                        bar.Y = (float)plotArea.Y;
                    }
                    else if (bar.Bottom > plotArea.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotArea.Bottom;
                    }

                    // Bars clipped below about a third of their height are dropped. With a bar
                    // height of 24, the clipped height plus 1 must reach 23/3, roughly 7.67.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // A zero-width bar is not drawn, but it can still be recorded and still
                        // feed series lines.
                        if (!isZero)
                        {
                            DrawBarFrame(context, point, bar, chart.GetPalette(series.GetStyle()).GetColor(colorIndex), zeroX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool extendsRight;
                        // The direction comes from which side of zero the bar's center lies on. A
                        // zero value falls back on axis reversal.
                        if (bar.X + bar.Width / 2f < zeroX)
                        {
                            extendsRight = false;
                        }
                        else if (value != 0d)
                        {
                            extendsRight = true;
                        }
                        else
                        {
                            extendsRight = !valueAxis.IsReversed();
                        }
                        entry[0] = colorIndex;
                        entry[1] = index;
                        entry[2] = bar;
                        entry[3] = extendsRight;
                        // Empty points are left out of the result but still take part in series
                        // lines.
                        if (!point.IsEmpty())
                        {
                            result.Add(entry);
                        }
                        if (series.HasSeriesLines())
                        {
                            currentBar.Add(bar);
                            currentBar.Add(extendsRight);
                        }
                    }
                }
            }

            // This runs on every point, even when no bar was produced. In that case previousBar is
            // kept, so the next line bridges the gap.
            DrawSeriesLine(context, series, ref previousBar, currentBar);
        }

        return result;
    }

    /// <summary>
    /// Both lists hold [RectangleF, bool extendsRight]. previousBar is replaced by ref so the
    /// caller's loop sees the latest drawn bar.
    /// </summary>
    private static void DrawSeriesLine(RenderContext3 context, ChartSeries2 series, ref ArrayList previousBar, ArrayList currentBar)
    {
        if (previousBar.Count > 0 && currentBar.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previous = (RectangleF)previousBar[0];
            bool previousRight = (bool)previousBar[1];
            RectangleF current = (RectangleF)currentBar[0];
            bool currentRight = (bool)currentBar[1];
            PointF start;
            PointF end;
            // When the previous bar is higher on screen, its bottom edge joins the current bar's
            // top edge; otherwise top joins bottom. The left or right end of each edge is chosen
            // by that bar's direction flag.
            if (previous.Y < current.Y)
            {
                if (previousRight)
                {
                    start = new PointF(previous.Right, previous.Bottom);
                }
                else
                {
                    start = new PointF(previous.Left, previous.Bottom);
                }
                if (currentRight)
                {
                    end = new PointF(current.Right, current.Top);
                }
                else
                {
                    end = new PointF(current.Left, current.Top);
                }
            }
            else
            {
                if (previousRight)
                {
                    start = new PointF(previous.Right, previous.Top);
                }
                else
                {
                    start = new PointF(previous.Left, previous.Top);
                }
                if (currentRight)
                {
                    end = new PointF(current.Right, current.Bottom);
                }
                else
                {
                    end = new PointF(current.Left, current.Bottom);
                }
            }
            PenFactory.DrawLine(context, start, end, series.GetSeriesLineFormat());
        }

        // Only a produced bar becomes the new previous one, so skipped points do not break the
        // chain of series lines.
        if (currentBar.Count > 0)
        {
            previousBar = currentBar;
        }
    }
}
