/*
 * Builds the outline points for one series of a 100%-stacked area chart. Each value is stacked on
 * the series before it and turned into a share of the category's total, then scaled to pixels.
 * Only the target series and the one stacked directly below it are laid out, so the band between
 * them can be filled. Error bars are recorded only for the target series. All point lists then go
 * to DrawStackedBands, which fills the returned list. When the category axis sits on the right,
 * the work goes to BuildSeriesPoints instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AreaChartLayout
{
    internal static ArrayList BuildPercentStackedPoints(RenderContext2 context, ChartModel2 dataSource, ChartSeries2 series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two categories no area can be formed, so an empty list is returned.
        if (pointCount < 2)
        {
            return result;
        }
        ChartGrouping axisGroup = series.GetAxisGroup();
        ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (axisGroup == ChartGrouping.Primary)
        {
            categoryAxis = dataSource.GetPrimaryCategoryAxis();
            valueAxis = dataSource.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = dataSource.GetSecondaryCategoryAxis();
            valueAxis = dataSource.GetSecondaryValueAxis();
        }
        // A right-hand category axis uses the general series layout, and none of the percentage
        // math below is applied.
        if (categoryAxis.GetPosition() == AxisPosition.Right)
        {
            return BuildSeriesPoints(context, dataSource, series, bounds, baseline, axisGroup);
        }

        // zeroLine is the pixel y of value 0. For example, with an axis from -50 to 50, Y 0 and
        // Height 200, the unreversed case gives 0 + 50/100*200 = 100, the middle of the plot.
        float zeroLine = 0f;
        if (valueAxis.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        ChartSeriesCollection seriesCollection = dataSource.GetSeriesCollection();
        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool smoothed = series.IsSmoothed();
        ChartDataLabels dataLabels = series.GetDataLabels();

        int intervals;
        // Between-category placement centres each point in its own slot, so there are pointCount
        // slots. Otherwise points sit on the slot edges, which leaves pointCount - 1 gaps. The
        // guard keeps the divisor from being zero.
        if (categoryAxis.IsBetweenCategories() || dataSource.CentersCategories())
        {
            intervals = pointCount;
        }
        else
        {
            intervals = pointCount - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // For example, a width of 400 with five on-tick points gives four intervals of 100 pixels.
        double categoryWidth = (double)bounds.Width / (double)intervals;
        ArrayList seriesPoints = new ArrayList();
        // This holds every series on this axis group charted as Area100PercentStacked, in stack
        // order. It supplies the values below each series and the per-category totals.
        IList stackedSeries = seriesCollection.GetSeriesByAxisAndTypes(axisGroup, new ChartType_Chart[] { chartType });
        ArrayList drawnSeries = new ArrayList();
        // drawnSeries holds the series just below the target, if there is one, and then the
        // target. seriesPoints[0] is therefore the lower edge of the band.
        int seriesIndex = seriesCollection.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
        ChartSeries2 previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = seriesCollection.FindSeriesAtIndex(seriesIndex - 1, axisGroup, new ChartType_Chart[] { chartType });
        }
        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }
        drawnSeries.Add(series);

        for (int s = 0; s < drawnSeries.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)drawnSeries[s];
            int stackIndex = seriesCollection.IndexOfSeries(current, axisGroup, new ChartType_Chart[] { chartType });
            int index = current.GetIndex();
            ArrayList points = new ArrayList();
            DataPointList dataPoints = seriesCollection.SeriesAt(index).GetDataPoints();

            // This is the sum of non-empty values divided by all pointCount categories, so empty
            // points count as zero. It is used only by standard-deviation error bars.
            double average = 0d;
            for (int p = 0; p < pointCount; p++)
            {
                DataPoint2 dataPoint = dataPoints.GetPoint(p);
                if (dataPoint != null && !dataPoint.IsEmpty())
                {
                    average += dataPoint.GetValue();
                }
            }
            average /= pointCount;

            for (int p = 0; p < pointCount; p++)
            {
                DataPoint2 dataPoint = dataPoints.GetPoint(p);
                // x is the slot offset plus one pixel, with half a slot added when points are
                // centred. For example, with slot 100, p = 2 and centring, x is 251. A reversed
                // category axis measures that offset from the right edge.
                double x = (float)categoryWidth * p + 1f;
                if (categoryAxis.IsBetweenCategories() || dataSource.CentersCategories())
                {
                    x += (float)(categoryWidth / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                // An empty point takes the point at the same category from the nearest lower drawn
                // series, so the band closes onto it. If there is none, it takes the baseline. The
                // first drawn series always uses the baseline. When the category axis is reversed,
                // the lower list is indexed in mirrored order.
                if (dataPoint == null || dataPoint.IsEmpty())
                {
                    PointF basePoint = new PointF((float)x, baseline);
                    int previous = s;
                    while (previous > 0)
                    {
                        ArrayList lowerPoints = (ArrayList)seriesPoints[previous - 1];
                        int lowerIndex = categoryAxis.IsReversed() ? lowerPoints.Count - 1 - p : p;
                        if (lowerPoints[lowerIndex] != null)
                        {
                            basePoint = (PointF)lowerPoints[lowerIndex];
                            break;
                        }
                        previous--;
                    }
                    if (s == 0)
                    {
                        basePoint = new PointF((float)x, baseline);
                    }
                    InsertPointSorted(basePoint, points);
                    continue;
                }

                // The stacked value is this point plus the same category in every series earlier
                // in stack order. Its magnitude becomes the share of the total.
                double stackedValue = dataPoint.GetValue();
                double totalValue = 0d;
                for (int r = 0; r < stackIndex; r++)
                {
                    DataPoint2 below = ((ChartSeries2)stackedSeries[r]).GetDataPoints().GetPoint(p);
                    if (below != null)
                    {
                        stackedValue += below.GetValue();
                    }
                }
                for (int r = 0; r < stackedSeries.Count; r++)
                {
                    DataPoint2 other = ((ChartSeries2)stackedSeries[r]).GetDataPoints().GetPoint(p);
                    if (other != null)
                    {
                        // Absolute values, so a negative entry widens the total instead of
                        // cancelling. If every value here is zero, the point sits on the zero
                        // line.
                        totalValue += Math.Abs(other.GetValue());
                    }
                }

                // The percentage (0 to 100) is divided by the axis span and multiplied by the
                // height. For example, stacked 30 over total 120 is 25%. On a 0 to 100 axis with
                // height 200, that gives 50 pixels, drawn above zeroLine when the value is
                // positive and the axis is not reversed.
                float y = totalValue == 0d ? 0f : (float)Math.Abs(stackedValue) * 100f / (float)totalValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    y = stackedValue <= 0d ? zeroLine - y : zeroLine + y;
                }
                else
                {
                    y = stackedValue <= 0d ? zeroLine + y : zeroLine - y;
                }

                PointF point = new PointF((float)x, y);
                InsertPointSorted(point, points);
                // The lower series only supplies its edge. Error bars are built just for the
                // target series.
                if (!current.Equals(series))
                {
                    continue;
                }

                DataLabel3 errorBars = series.GetErrorBars();
                float plus = 0f;
                float minus = 0f;
                if (errorBars == null)
                {
                    continue;
                }
                // This is the pixel distance between adjacent ticks, or zero with fewer than two
                // ticks, which makes every bar size zero. Error amounts are converted to ticks by
                // dividing by the major unit. For example, with height 200, five ticks, major unit
                // 25 and amount 10, the bar is 50 * 0.4 = 20 pixels.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                switch (errorBars.GetValueType())
                {
                    case LabelPosition2.Custom:
                        {
                            double amount = 0d;
                            // Custom values are read per category. A missing entry counts as zero,
                            // and a conversion error is logged instead of thrown.
                            try
                            {
                                amount = errorBars.GetPlusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double plusSize = tickInterval * (amount / valueAxis.GetMajorUnit());
                            // If parsing fails, TryParse leaves plus at zero.
                            float.TryParse(plusSize.ToString(), out plus);
                            try
                            {
                                amount = errorBars.GetMinusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            double minusSize = tickInterval * (amount / valueAxis.GetMajorUnit());
                            float.TryParse(minusSize.ToString(), out minus);
                            break;
                        }
                    case LabelPosition2.FixedValue:
                        {
                            double size = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                    case LabelPosition2.Percentage:
                        {
                            // The percentage is taken of the point's raw value, not of its stacked
                            // share.
                            double size = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                            float.TryParse(size.ToString(), out plus);
                            minus = plus;
                            break;
                        }
                    case LabelPosition2.StandardDeviation:
                        {
                            // This is the population standard deviation over all categories, with
                            // empty points counted as zero, multiplied by the error-bar amount.
                            double deviation = 0d;
                            for (int q = 0; q < pointCount; q++)
                            {
                                DataPoint2 devPoint = dataPoints.GetPoint(q);
                                double devValue = (devPoint != null && !devPoint.IsEmpty()) ? devPoint.GetValue() : 0d;
                                deviation += (devValue - average) * (devValue - average);
                            }
                            deviation = Math.Sqrt(deviation / pointCount);
                            double size = tickInterval * (deviation * errorBars.GetAmount() / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out plus);
                            minus = plus;
                            // This bar is centred at the height of the series average measured
                            // from zeroLine, not at the point. It is added here, which is why the
                            // general AddBar below skips this case.
                            float centerOffset = (float)(average / (maximum - minimum) * bounds.Height);
                            float center = valueAxis.IsReversed() ? zeroLine + centerOffset : zeroLine - centerOffset;
                            errorBars.AddBar(new PointF(point.X, center), plus, minus);
                            break;
                        }
                    case LabelPosition2.StandardError:
                        // Standard error ignores the data. Its size is 0.8 tick on plots taller
                        // than wide and 1.2 ticks otherwise.
                        if (bounds.Height > bounds.Width)
                        {
                            plus = (float)(tickInterval * 0.8);
                        }
                        else
                        {
                            plus = (float)(tickInterval * 1.2);
                        }
                        minus = plus;
                        break;
                }
                if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                {
                    errorBars.AddBar(point, plus, minus);
                }
            }
            // Lists are added in drawnSeries order, so indexes in seriesPoints and drawnSeries
            // stay aligned for the empty-point lookup and for drawing.
            seriesPoints.Add(points);
        }

        // DrawStackedBands uses the paired point lists, the smoothing flag and the data labels to
        // fill result.
        DrawStackedBands(context, drawnSeries, seriesPoints, baseline, smoothed, dataLabels, result, categoryAxis);
        return result;
    }
}
