/*
 * Lays out the screen points of one series in a 100%-stacked area chart, plus the error-bar marks
 * for that series. The method picks the primary or secondary axis pair for the series, then hands
 * time-scale category axes to CollectSeriesPoints. Otherwise it builds point lists for the series
 * directly below the given one and for the given one, each as a running sum scaled by the absolute
 * total at its category. It finally passes both lists to StackSeriesLabels, which fills the
 * returned list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartAreaLayout
{
    internal static ArrayList LayoutChartPoints(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two categories there is no area to draw, so an empty list is returned.
        if (pointCount < 2)
        {
            return result;
        }

        AxisGroup group = series.GetAxisGroup();
        ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (group == AxisGroup.Primary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        if (categoryAxis.GetCategoryType() == LabelPosition.TimeScale)
        {
            return CollectSeriesPoints(context, chart, series, bounds, baseline, group);
        }

        float zeroY;
        if (valueAxis.IsReversed())
        {
            // zeroY is the pixel row of value zero: the share of the axis range above zero,
            // measured from the top, or from the bottom when the axis is reversed.
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        ChartBuilder allSeries = chart.GetSeries();
        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool showLabels = series.HasLabels();
        LabelFormat labelFormat = series.GetLabelFormat();

        int segmentCount;
        // When points sit between categories, each category gets a whole segment. Otherwise points
        // sit on the edges, so for example 5 points across a 400-pixel width give 4 segments of
        // 100 pixels.
        if (categoryAxis.IsCrossBetween() || chart.PlotsBetweenCategories())
        {
            segmentCount = pointCount;
        }
        else
        {
            segmentCount = pointCount - 1;
            if (segmentCount == 0)
            {
                segmentCount = 1;
            }
        }

        double segmentWidth = (double)bounds.Width / segmentCount;
        ArrayList stackedPoints = new ArrayList();
        IList groupSeries = allSeries.GetSeriesList(group, new ChartType_Chart[] { chartType });
        ArrayList stackSeries = new ArrayList();
        int seriesIndex = allSeries.IndexOf(series, group, new ChartType_Chart[] { chartType });
        ChartSeries2 previousSeries = null;
        // Only the series directly below this one is laid out as well. Its points are where empty
        // points of this series fall back to.
        if (seriesIndex > 0)
        {
            previousSeries = allSeries.GetSeries(seriesIndex - 1, group, new ChartType_Chart[] { chartType });
        }
        if (previousSeries != null)
        {
            stackSeries.Add(previousSeries);
        }
        stackSeries.Add(series);

        for (int stackIndex = 0; stackIndex < stackSeries.Count; stackIndex++)
        {
            ChartSeries2 current = (ChartSeries2)stackSeries[stackIndex];
            int currentIndex = allSeries.IndexOf(current, group, new ChartType_Chart[] { chartType });
            ArrayList points = new ArrayList();
            PointCollection currentPoints = allSeries.GetSeries(current.GetIndex()).GetPoints();

            // The mean and standard deviation of the non-empty values feed the StandardDeviation
            // error bars further down.
            double average = 0d;
            int averagedCount = 0;
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint2 point = currentPoints.GetPoint(i);
                if (point != null && !point.IsEmpty())
                {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }
            double deviation = 0d;
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint2 point = currentPoints.GetPoint(i);
                if (point != null && !point.IsEmpty())
                {
                    deviation += (point.GetValue() - average) * (point.GetValue() - average);
                }
            }
            // The squared deviations are divided by pointCount - 1, the sample form.
            deviation = Math.Sqrt(deviation / (pointCount - 1));

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 dataPoint = currentPoints.GetPoint(pointIndex);
                // X is the segment start plus 1 pixel, centred in the segment for between-category
                // plotting. In the 100-pixel example, point 2 lands at bounds.X + 201, or is
                // mirrored from the right edge when the category axis is reversed.
                double position = (float)segmentWidth * pointIndex + 1f;
                if (categoryAxis.IsCrossBetween() || chart.PlotsBetweenCategories())
                {
                    position += (float)(segmentWidth / 2d);
                }
                if (!categoryAxis.IsReversed())
                {
                    position = bounds.X + position;
                }
                else
                {
                    position = bounds.X + bounds.Width - position;
                }

                if (dataPoint == null || dataPoint.IsEmpty())
                {
                    // An empty point takes the nearest lower stack's point at this index, or the
                    // baseline, so the area outline has no gap.
                    PointF emptyPoint = new PointF((float)position, baseline);
                    for (int previousStack = stackIndex; previousStack > 0; previousStack--)
                    {
                        object previousPoint = ((ArrayList)stackedPoints[previousStack - 1])[pointIndex];
                        if (previousPoint != null)
                        {
                            emptyPoint = (PointF)previousPoint;
                            break;
                        }
                    }
                    InsertPointByX(emptyPoint, points);
                    continue;
                }

                double value = dataPoint.GetValue();
                double total = 0d;
                // value becomes the running sum of this series and every series before it in the
                // group, which is the top edge of this layer.
                for (int row = 0; row < currentIndex; row++)
                {
                    DataPoint2 lower = ((ChartSeries2)groupSeries[row]).GetPoints().GetPoint(pointIndex);
                    if (lower != null)
                    {
                        value += lower.GetValue();
                    }
                }
                // The total uses absolute values so negative entries still count toward the 100%.
                // A zero total places the point on the zero line.
                for (int column = 0; column < groupSeries.Count; column++)
                {
                    DataPoint2 other = ((ChartSeries2)groupSeries[column]).GetPoints().GetPoint(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetValue());
                    }
                }

                // The share in percent is mapped through the axis range to pixels. For example,
                // with values 30, 20 and 50 and the current series second, value is 50 and total
                // is 100. On a 0–100 axis the offset is then half the bounds height.
                float offset = total == 0d ? 0f : (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                float pointY;
                if (valueAxis.IsReversed())
                {
                    // Non-positive sums go below the zero line and positive ones above, flipped
                    // when the value axis is reversed.
                    pointY = value <= 0d ? zeroY - offset : zeroY + offset;
                }
                else
                {
                    pointY = value <= 0d ? zeroY + offset : zeroY - offset;
                }

                PointF location = new PointF((float)position, pointY);
                InsertPointByX(location, points);
                // Error bars are drawn only for the requested series, not for the lower one laid
                // out for stacking.
                if (!current.Equals(series))
                {
                    continue;
                }

                DataLabel2 errorBars = series.GetErrorBars();
                if (errorBars == null)
                {
                    continue;
                }

                float plus = 0f;
                float minus = 0f;
                // tickInterval is the pixel height of one major unit. For example, 300 pixels with
                // 4 ticks gives 100 pixels per unit.
                double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
                switch (errorBars.GetKind())
                {
                    case TabStop.Custom:
                        double amount = 0d;
                        try
                        {
                            // Custom amounts are read per point, and a missing index gives 0. If
                            // the conversion throws, the exception is logged and amount keeps its
                            // prior value.
                            amount = errorBars.GetPlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        // The data amount is converted to pixels in major units. For example, an
                        // amount of 10 with a major unit of 20 and 100-pixel ticks gives 50
                        // pixels.
                        double plusHeight = tickInterval * (amount / valueAxis.GetMajorUnit());
                        // The pixel height is passed through its string form into a float, and a
                        // failed parse leaves the result at 0.
                        float.TryParse(plusHeight.ToString(), out plus);
                        try
                        {
                            amount = errorBars.GetMinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double minusHeight = tickInterval * (amount / valueAxis.GetMajorUnit());
                        float.TryParse(minusHeight.ToString(), out minus);
                        break;
                    case TabStop.Fixed:
                        double fixedHeight = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(fixedHeight.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        // Percentage bars scale with the point's own raw value, not with its
                        // stacked share.
                        double percentHeight = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                        float.TryParse(percentHeight.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.StandardDeviation:
                        double deviationHeight = tickInterval * (deviation * errorBars.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(deviationHeight.ToString(), out plus);
                        minus = plus;
                        // The deviation mark is anchored at the series mean, measured from the
                        // zero line, instead of at the point. That is why it is added here and
                        // skipped by the general AddMark below.
                        float averageOffset = (float)(average / (maximum - minimum) * bounds.Height);
                        float markY = valueAxis.IsReversed() ? zeroY + averageOffset : zeroY - averageOffset;
                        errorBars.AddMark(new PointF(location.X, markY), plus, minus);
                        break;
                    case TabStop.StandardError:
                        // Standard-error bars have a fixed length: 1.2 tick intervals on wide or
                        // square plots, 0.8 on tall ones.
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

                if (errorBars.GetKind() != TabStop.StandardDeviation)
                {
                    errorBars.AddMark(location, plus, minus);
                }
            }

            // stackedPoints keeps one list per stack level, in the order of stackSeries, so the
            // empty-point lookup can index earlier levels.
            stackedPoints.Add(points);
        }

        // StackSeriesLabels turns the stacked lists into the result, applying the label settings
        // of the requested series.
        StackSeriesLabels(context, stackSeries, stackedPoints, baseline, showLabels, labelFormat, result, categoryAxis);
        return result;
    }
}
