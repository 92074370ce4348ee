/*
 * Builds the outline points of a 100% stacked area series and records its error bars on the series
 * format. It takes the primary or secondary axes from the series' axis group, and hands off to
 * CollectSeriesPoints when category labels sit low. Otherwise it places points for the series just
 * before this one in stacking order, if there is one, and then for this series. Each value is
 * stacked onto the values of earlier series and scaled as a share of the absolute total at that
 * category. Both point lists go to LayoutBranches, which fills the list that is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BezierOutline {
    internal static ArrayList CollectPoints(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount) {
        ArrayList result = new ArrayList();
        // Fewer than two points gives an empty outline. This also keeps the divisor pointCount - 1
        // in the deviation step from reaching zero.
        if (pointCount < 2) {
            return result;
        }
        AxisGroup group = series.GetAxisGroup();
        // All series lookups below are filtered to this one chart type, so indexes count only 100%
        // stacked area series in the group.
        ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (group == AxisGroup.Primary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        // With low category labels, the rest of this method is skipped and CollectSeriesPoints
        // supplies the points.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Low) {
            return CollectSeriesPoints(context, chart, series, bounds, baseline, group);
        }
        float zeroY;
        // zeroY is the pixel row of value zero. For an axis from 0 to 100 with bounds.Y 10 and
        // height 200, it is 10 + 100/100*200 = 210, the bottom edge. When the value axis is
        // reversed, it moves to the top edge.
        if (valueAxis.IsReversed()) {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        } else {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        ChartBuilder builder = chart.GetBuilder();
        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool smooth = series.IsSmooth();
        AxisOwner owner = series.GetAxisOwner();
        int intervals;
        // When points are centred between categories, each point gets its own slot. Otherwise
        // points sit on the slot edges. For a width of 300 and 4 points, step is 75 in the first
        // case and 100 in the second.
        if (categoryAxis.IsBetweenCategories() || chart.IsCategoryCentered()) {
            intervals = pointCount;
        } else {
            intervals = pointCount - 1;
            if (intervals == 0) {
                intervals = 1;
            }
        }
        double step = (double)bounds.Width / (double)intervals;
        ArrayList stacks = new ArrayList();
        // groupSeries lists the series of this type in stacking order. It is used both for the
        // running stack and for the per-category total.
        IList groupSeries = builder.GetSeriesList(group, new ChartType_Chart[] { chartType });
        ArrayList areaSeries = new ArrayList();
        // The previous series' outline forms the lower edge of this series' band, so it is
        // computed first in areaSeries.
        int seriesIndex = builder.IndexOf(series, group, new ChartType_Chart[] { chartType });
        ChartSeries2 previous = null;
        if (seriesIndex > 0) {
            previous = builder.GetSeries(seriesIndex - 1, group, new ChartType_Chart[] { chartType });
        }
        if (previous != null) {
            areaSeries.Add(previous);
        }
        areaSeries.Add(series);
        for (int areaIndex = 0; areaIndex < areaSeries.Count; areaIndex++) {
            ChartSeries2 current = (ChartSeries2)areaSeries[areaIndex];
            // currentIndex is the position among filtered series and bounds the stacking loop.
            // index is the series' own index and is passed to builder.GetSeries.
            int currentIndex = builder.IndexOf(current, group, new ChartType_Chart[] { chartType });
            int index = current.GetIndex();
            ArrayList points = new ArrayList();
            DataPointCollection2 values = builder.GetSeries(index).GetPoints();
            double average = 0d;
            int averagedCount = 0;
            // The mean leaves blank points out of both the sum and the divisor.
            for (int k = 0; k < pointCount; k++) {
                DataPoint point = values.GetAt(k);
                if (point != null && !point.IsBlank()) {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            if (averagedCount > 0) {
                average /= averagedCount;
            }
            double deviation = 0d;
            for (int k = 0; k < pointCount; k++) {
                DataPoint point = values.GetAt(k);
                if (point != null && !point.IsBlank()) {
                    deviation += (point.GetValue() - average) * (point.GetValue() - average);
                }
            }
            // The sample deviation divides by pointCount - 1 with blanks counted, while the mean
            // above divides only by the non-blank count.
            deviation = Math.Sqrt(deviation / (pointCount - 1));
            for (int k = 0; k < pointCount; k++) {
                DataPoint point = values.GetAt(k);
                // Example: step 75, k = 2 and centred categories give 150 + 1 + 37.5 = 188.5. That
                // is then offset from bounds.X, or mirrored from the right edge when the category
                // axis is reversed.
                double left = (float)step * k + 1f;
                if (categoryAxis.IsBetweenCategories() || chart.IsCategoryCentered()) {
                    left += (float)(step / 2d);
                }
                if (categoryAxis.IsReversed()) {
                    left = bounds.X + bounds.Width - left;
                } else {
                    left = bounds.X + left;
                }
                if (point != null) {
                    // total adds the values of every series ahead of this one at the same
                    // category, giving the cumulative stack height rather than the point's own
                    // value.
                    double total = point.GetValue();
                    double sum = 0d;
                    for (int row = 0; row < currentIndex; row++) {
                        DataPoint other = ((ChartSeries2)groupSeries[row]).GetPoints().GetAt(k);
                        if (other != null) {
                            total += other.GetValue();
                        }
                    }
                    // sum is the absolute total over all series at this category, so the stacked
                    // share becomes a percentage. If every value is zero, the share is taken as
                    // zero.
                    for (int column = 0; column < groupSeries.Count; column++) {
                        DataPoint other = ((ChartSeries2)groupSeries[column]).GetPoints().GetAt(k);
                        if (other != null) {
                            sum += Math.Abs(other.GetValue());
                        }
                    }
                    // Example: total 30, sum 120, an axis of 0 to 100 and a height of 200 give
                    // 30*100/120 = 25 percent, which is 25/100*200 = 50 pixels from zeroY.
                    float top = sum == 0d ? 0f : (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    // The magnitude was taken with Math.Abs, so the sign of total decides the
                    // direction from zeroY. Reversing the value axis swaps the two directions.
                    if (valueAxis.IsReversed()) {
                        if (total <= 0d) {
                            top = zeroY - top;
                        } else {
                            top = zeroY + top;
                        }
                    } else {
                        if (total <= 0d) {
                            top = zeroY + top;
                        } else {
                            top = zeroY - top;
                        }
                    }
                    PointF location = new PointF((float)left, (float)top);
                    points.Add(location);
                    // Error bars are added only for the series being drawn, never for the previous
                    // series that supplies the lower edge.
                    if (current.Equals(series)) {
                        SeriesFormat format = series.GetFormat();
                        float plus = 0f;
                        float minus = 0f;
                        if (format != null) {
                            // tickInterval is the pixel height between major ticks. With fewer
                            // than two ticks it is zero, which makes every bar length below zero.
                            double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                            switch (format.GetValueType()) {
                                // Plus and minus lengths are read per category. A missing entry
                                // counts as zero, and a failed conversion is logged rather than
                                // thrown.
                                case TabStop.Custom: {
                                    double value = 0d;
                                    try {
                                        if (format.GetPlusValues().Count <= k) {
                                            value = 0d;
                                        } else {
                                            value = Convert.ToDouble(format.GetPlusValues()[k]);
                                        }
                                    } catch (Exception ex) {
                                        ErrorLogger.Log(ex);
                                    }
                                    // Data units become pixels through major units. For example, a
                                    // value of 10 with a major unit of 20 and a tickInterval of 40
                                    // gives 20 pixels.
                                    double plusHeight = tickInterval * (value / valueAxis.GetMajorUnit());
                                    // If parsing fails, TryParse leaves plus at zero.
                                    float.TryParse(plusHeight.ToString(), out plus);
                                    try {
                                        if (format.GetMinusValues().Count <= k) {
                                            value = 0d;
                                        } else {
                                            value = Convert.ToDouble(format.GetMinusValues()[k]);
                                        }
                                    } catch (Exception ex) {
                                        ErrorLogger.Log(ex);
                                    }
                                    double minusHeight = tickInterval * (value / valueAxis.GetMajorUnit());
                                    float.TryParse(minusHeight.ToString(), out minus);
                                    break;
                                }
                                case TabStop.Fixed: {
                                    double fixedHeight = tickInterval * (format.GetValue() / valueAxis.GetMajorUnit());
                                    float.TryParse(fixedHeight.ToString(), out plus);
                                    minus = plus;
                                    break;
                                }
                                case TabStop.Percentage: {
                                    // The percentage applies to the point's raw value, not to its
                                    // stacked share.
                                    double percentHeight = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (format.GetValue() / 100d));
                                    float.TryParse(percentHeight.ToString(), out plus);
                                    minus = plus;
                                    break;
                                }
                                // This bar is centred on the series mean, not on the point, and it
                                // is added here. The general AddBar call below therefore skips
                                // this case.
                                case TabStop.StandardDeviation: {
                                    double deviationHeight = tickInterval * (deviation * format.GetValue() / valueAxis.GetMajorUnit());
                                    float.TryParse(deviationHeight.ToString(), out plus);
                                    minus = plus;
                                    float averageOffset = (float)(average / (maximum - minimum) * bounds.Height);
                                    float center = valueAxis.IsReversed() ? zeroY + averageOffset : zeroY - averageOffset;
                                    format.AddBar(new PointF(location.X, center), plus, minus);
                                    break;
                                }
                                // Standard error uses a fixed fraction of the tick gap: 1.2 when
                                // the plot is at least as wide as it is tall, and 0.8 otherwise.
                                case TabStop.StandardError: {
                                    if (bounds.Height <= bounds.Width) {
                                        plus = (float)(tickInterval * 1.2);
                                    } else {
                                        plus = (float)(tickInterval * 0.8);
                                    }
                                    minus = plus;
                                    break;
                                }
                            }
                            if (format.GetValueType() != TabStop.StandardDeviation) {
                                format.AddBar(location, plus, minus);
                            }
                        }
                    }
                } else {
                    // A missing point collapses onto the point of the series below at this
                    // category. For the first series it falls to the baseline instead. Either way,
                    // every list holds pointCount entries, which keeps the index k valid.
                    for (int prior = areaIndex; prior > 0; prior--) {
                        if (((ArrayList)stacks[prior - 1])[k] != null) {
                            points.Add((PointF)((ArrayList)stacks[prior - 1])[k]);
                            break;
                        }
                    }
                    if (areaIndex == 0) {
                        points.Add(new PointF((float)left, baseline));
                    }
                }
            }
            // stacks keeps the same order as areaSeries, so LayoutBranches can pair each series
            // with its points.
            stacks.Add(points);
        }
        LayoutBranches(context, areaSeries, stacks, baseline, smooth, owner, result, categoryAxis);
        return result;
    }
}
