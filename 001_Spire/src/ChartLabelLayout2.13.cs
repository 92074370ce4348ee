/*
 * Lays out one series of a 100%-stacked line chart and draws its decorations, returning one record
 * for each of its placed points. Every series that the chart's series builder returns for this
 * axis group and the two percent-stacked line types is positioned, not only the requested one,
 * because stacking and the per-category high-low lines and up-down bars depend on all of them. The
 * first pass computes each series' screen points and draws drop lines, error bars, markers and the
 * series shape only for the requested series. The second pass walks each category across the
 * collected point lists to draw high-low lines and up-down bars.
 */
using System;
using System.Drawing;
using System.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    internal static ArrayList LayoutSeriesLabels(RenderContext2 context, ChartSeries3 series, Rectangle bounds,
        float axisY, int pointCount)
    {
        ChartModel2 chart = series.GetChartModel();

        // Chart types handed to the series builder both when listing series and when finding a
        // series' stack position, so both calls see the same set of series.
        ChartType_Chart[] charttype = new ChartType_Chart[]{
             ChartType_Chart.Line100PercentStacked,
            ChartType_Chart.Line100PercentStackedWithDataMarkers
        };

        // A Left group reads the primary axes; any other group reads the secondary axes.
        ChartGrouping axis = series.GetAxisGroup();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        if (axis == ChartGrouping.Left)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        // A category axis placed on the left is handed to the four-argument overload, and none of
        // the layout below runs.
        if (categoryAxis.GetPosition() == AxisPosition.Left)
        {
            return LayoutSeriesLabels(context, series, bounds, axisY);
        }

        // Y coordinate of the zero value line
        float zeroY;
        // Maximum / (maximum - minimum) is the share of the plot height lying between the maximum
        // and zero, measured from the top, or from the bottom when the value axis is reversed. For
        // example, an axis from -50 to 150 on a 200-pixel plot puts zero 150 pixels from the top.
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        ChartBuilder catOrder = chart.GetSeriesBuilder();

        // Gap width is a percentage, so 150 gives 1.5; only the up-down bar width uses it.
        float gapRatio = series.GetGapWidth() / 100f;

        //Y axis boundary values
        double yMin = valueAxis.GetMinimum();
        double yMax = valueAxis.GetMaximum();

        // The decoration settings are read from the requested series and applied at every
        // category, whichever series supplied the points.
        bool showDropLines = series.HasDropLines();
        OutlineFormat dropLines = series.GetDropLines();
        OutlineFormat highLowLines = series.GetHighLowLines();
        AxisLabel upBars = series.GetUpBars();
        AxisLabel downBars = series.GetDownBars();
        ArrayList nodeArrays = new ArrayList();

        int slotCount = 0;
        // When points sit between category marks, n points need n slots. When they sit on the
        // marks, they need n - 1 intervals, with a floor of 1 so that a single point does not
        // divide by zero.
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // The slot width in pixels drives both the x position of each point and the up-down bar
        // width.
        double width = (double)bounds.Width / (double)slotCount;
        ArrayList seriesPoints = new ArrayList();
        IList rc = catOrder.GetSeries(axis, charttype);

        for (int nIndex = 0; nIndex < rc.Count; nIndex++)
        {
            ChartSeries3 serie = (ChartSeries3)rc[nIndex];
            // The stack position says how many series from the start of the list are stacked
            // beneath this one.
            int stackPosition = catOrder.GetSeriesIndex(serie, axis, charttype);
            int seriesIndex = serie.GetSeriesIndex();
            ArrayList pointArray = new ArrayList();
            PointCollection yValues = serie.GetPoints();

            // Empty and hidden points are left out of the sum and the divisor. The average is used
            // only by standard-deviation error bars.
            double average = 0d;
            int averagedCount = 0;
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint3 point = yValues.GetPoint(i);
                if (point != null && !point.IsEmpty() && !point.IsHidden())
                {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            // Each list gets exactly one entry for each category, null where nothing is placed.
            // This keeps index i aligned across all series for the second pass.
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint3 point = yValues.GetPoint(i);
                if (point == null || point.IsEmpty())
                {
                    pointArray.Add(null);
                    continue;
                }

                // For example, with 4 slots across 400 pixels, i = 2 gives 201, plus 50 when the
                // point is centred in its slot. The result is then offset from the left edge, or
                // mirrored from the right edge when the category axis is reversed.
                double x = (float)width * i + 1f;
                if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
                {
                    x += (float)(width / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                double value = point.GetValue();
                double stacked = value;
                double summax = 0d;

                // Positive values stack only on earlier positive values, and negative values only
                // on earlier zero or negative values. The positive and negative stacks therefore
                // grow apart from the zero line.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackPosition; k++)
                    {
                        DataPoint3 below = ((ChartSeries3)rc[k]).GetPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackPosition; k++)
                    {
                        DataPoint3 below = ((ChartSeries3)rc[k]).GetPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }

                // The category total sums absolute values across every listed series, including
                // series above this one. Only null points are skipped, so empty points still add
                // their value.
                for (int k = 0; k < rc.Count; k++)
                {
                    DataPoint3 other = ((ChartSeries3)rc[k]).GetPoints().GetPoint(i);
                    if (other != null)
                    {
                        summax += Math.Abs(other.GetValue());
                    }
                }

                // When every value in this category is zero, no percent exists. Only an empty
                // placeholder is recorded for this point.
                if (summax == 0d)
                {
                    pointArray.Add(null);
                    continue;
                }

                // The stacked share of the category total, as a percentage, is scaled into pixels
                // by the value-axis span. For example, with values 2, 3 and 5 and this series
                // second in the stack, stacked = 5 and summax = 10, giving 50%. On a 0 to 100 axis
                // over 200 pixels, that is 100 pixels from the zero line.
                float cumpercent = (float)Math.Abs(stacked) * 100f / (float)summax / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                DataLabel4 errorBars = series.GetErrorBars();
                PointF barPoint = new PointF((float)x, zeroY);
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    LabelPosition2 valueType = errorBars.GetValueType();
                    double barValue = 0d;
                    double d11;
                    // Pixels per major unit, taken from the tick count. A single tick gives 0,
                    // which collapses every length below except the standard-error ones.
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (valueType)
                    {
                        // Custom amounts are read from the plus and minus lists at index i. An
                        // index past the end of a list counts as 0, and a value that fails to
                        // convert is logged while the previous barValue is kept.
                        case LabelPosition2.Custom:
                            barValue = 0d;
                            try
                            {
                                barValue = errorBars.GetPlusValues().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPlusValues()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            d11 = tickInterval * (barValue / valueAxis.GetMajorUnit());
                            // TryParse leaves the length at 0 when the formatted text does not
                            // parse.
                            float.TryParse(d11.ToString(), out plusLength);

                            try
                            {
                                barValue = errorBars.GetMinusValues().Count <= i
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetMinusValues()[i]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            d11 = tickInterval * (barValue / valueAxis.GetMajorUnit());
                            float.TryParse(d11.ToString(), out minusLength);
                            break;
                        case LabelPosition2.Fixed:
                            d11 = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(d11.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.Percentage:
                            // A percentage bar scales with this point's own raw value, not its
                            // stacked percent.
                            d11 = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                            float.TryParse(d11.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        // A standard-deviation bar is drawn at the series average measured from
                        // axisY, not at the point. It therefore skips the offset-and-draw step
                        // below.
                        case LabelPosition2.StandardDeviation:
                            d11 = tickInterval * errorBars.GetValue();
                            float.TryParse(d11.ToString(), out plusLength);
                            minusLength = plusLength;
                            float averageY = axisY - (float)(average / (yMax - yMin) * bounds.Height);
                            if (serie.Equals(series))
                            {
                                errorBars.Draw(new PointF(barPoint.X, averageY), plusLength, minusLength);
                            }
                            break;
                        case LabelPosition2.StandardError:
                            // A standard-error bar has no data-driven length: it is 1.2 tick
                            // intervals on a plot at least as wide as it is tall, and 0.8
                            // otherwise.
                            if (bounds.Height <= bounds.Width)
                            {
                                plusLength = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plusLength = (float)(tickInterval * 0.8);
                            }
                            minusLength = plusLength;
                            break;
                    }

                    // The bar anchor is moved from the zero line to the point's stacked height
                    // using the same direction rules as pointY below.
                    if (valueType != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barPoint.Y -= cumpercent;
                            }
                            else
                            {
                                barPoint.Y += cumpercent;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                barPoint.Y += cumpercent;
                            }
                            else
                            {
                                barPoint.Y -= cumpercent;
                            }
                        }

                        // Error-bar lengths are computed for every series, but they are drawn only
                        // for the requested series.
                        if (serie.Equals(series))
                        {
                            errorBars.Draw(barPoint, plusLength, minusLength);
                        }
                    }
                }

                float pointY;
                if (valueAxis.IsReversed())
                {
                    pointY = value < 0d ? zeroY - cumpercent : zeroY + cumpercent;
                }
                else
                {
                    pointY = value < 0d ? zeroY + cumpercent : zeroY - cumpercent;
                }

                PointF multiPoint = new PointF((float)x, pointY);
                pointArray.Add(multiPoint);

                // Only points of the requested series get drop lines and marker positions, and
                // only they appear in the returned list. Each record holds the series index, the
                // category index, the screen point and the category axis.
                if (serie.Equals(series))
                {
                    if (showDropLines)
                    {
                        dropLines.DrawLine((float)x, pointY, (float)x, axisY);
                    }
                    point.GetMarker().SetPosition((float)x, pointY);
                    object[] multiarray = new object[4];
                    multiarray[0] = seriesIndex;
                    multiarray[1] = i;
                    multiarray[2] = multiPoint;
                    multiarray[3] = categoryAxis;
                    nodeArrays.Add(multiarray);
                }
            }

            if (serie.Equals(series))
            {
                // The point list, nulls included, goes to the series drawing call only for the
                // requested series.
                DrawRadarSeries(context, serie, pointArray, bounds);
            }
            seriesPoints.Add(pointArray);
        }

        // In screen coordinates maxY is the lowest point and minY the highest. A high-low line
        // needs at least two non-null points in the category. lineX ends up as the x of the last
        // non-null point.
        for (int i = 0; i < pointCount; i++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int k = 0; k < seriesPoints.Count; k++)
            {
                ArrayList pointArray = (ArrayList)seriesPoints[k];
                if (pointArray.Count <= i || pointArray[i] == null)
                {
                    continue;
                }

                PointF current = (PointF)pointArray[i];
                lineX = current.X;

                if (!hasMax)
                {
                    maxY = current.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < current.Y)
                    {
                        minY = maxY;
                        maxY = current.Y;
                    }
                    else
                    {
                        minY = current.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < current.Y)
                    {
                        maxY = current.Y;
                    }
                    if (minY > current.Y)
                    {
                        minY = current.Y;
                    }
                }

                // The first and last values come only from the first and last series in the list.
                // If either has no point here, or only one series is listed, no up-down bar is
                // drawn for this category.
                if (k == 0)
                {
                    firstY = current.Y;
                    hasFirst = true;
                }
                else if (k == seriesPoints.Count - 1)
                {
                    lastY = current.Y;
                    hasLast = true;
                }
            }

            if (series.HasHighLowLines() && hasMax && hasMin)
            {
                highLowLines.DrawLine(lineX, maxY, lineX, minY);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // The bar width is the slot width shrunk by the gap. For example, a 100-pixel slot
                // with a 150% gap gives 100 / 2.5 = 40 pixels.
                int barWidth = (int)(width / (1f + gapRatio));
                RectangleF barBounds = default(RectangleF);
                // When the first series sits higher on screen than the last (smaller y), the
                // down-bar format is used; otherwise the up-bar format is used. On a reversed
                // value axis the screen direction flips, but the choice is still made by screen y.
                if (firstY <= lastY)
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = lastY - firstY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = firstY;
                    ClampLabelBounds(context, downBars, barBounds);
                }
                else
                {
                    barBounds.Width = (float)barWidth;
                    barBounds.Height = firstY - lastY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = lastY;
                    ClampLabelBounds(context, upBars, barBounds);
                }
            }
        }

        return nodeArrays;
    }
}
