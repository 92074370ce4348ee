/*
 * Lays out and draws one series of a percent-stacked line chart, with or without markers, inside a
 * plot rectangle. Each series in the same axis group is placed on a shared grid of category slots.
 * A point's height is its value stacked on the same-sign values of earlier series, as a percentage
 * of the category's absolute total, mapped onto the value axis. Points are collected per series in
 * rows, and only the requested series registers error bars and draws drop lines, markers and its
 * line path. A second pass over all rows draws high-low lines and up/down bars per category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// Returns object[4] entries of series index, point index, location and category axis, one for
    /// each non-empty point of the requested series; baseline is the y that drop lines run down to.
    /// </summary>
    private static ArrayList BuildChartRows(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline)
    {
        ChartData chart = series.GetChartData();
        // These two kinds select which series of the axis group share the percent stack.
        AxisKind[] kinds = new AxisKind[2];
        kinds[0] = AxisKind.PercentStackedLine;
        kinds[1] = AxisKind.PercentStackedLineMarkers;
        SeriesKind group = series.GetAxisGroup();
        AxisScaler scaler = chart.GetAxisScaler();
        int seriesCount = scaler.Count;
        // Gap width comes as a percentage, so 150 becomes 1.5; it only narrows the up/down bars.
        float gapWidth = series.GetGapWidth() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (group == SeriesKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            // Category values are filtered with the chart's 1904 date flag, and each is later
            // parsed as an integer position on the category axis.
            categories = ListFilter.Filter((IList)chart.GetAxisScaler().GetPrimaryCategories(), series.GetChartData().IsDate1904());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = ListFilter.Filter((IList)chart.GetAxisScaler().GetSecondaryCategories(), series.GetChartData().IsDate1904());
        }

        // zeroY is the y of the value zero: max/(max-min) of the height from the top. An axis of
        // -100..100 puts it at mid-height, and 0..100 puts it at the bottom, or at the top when
        // the axis is reversed.
        float zeroY = 0f;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        bool hasDropLines = series.HasDropLines();
        LabelStyle dropLineStyle = series.GetDropLinesStyle();
        LabelStyle highLowStyle = series.GetHighLowLinesStyle();
        BorderStyle upBarStyle = series.GetUpBarsStyle();
        BorderStyle downBarStyle = series.GetDownBarsStyle();
        int categoryCount = categories.Count;
        ValueRange baseUnit = categoryAxis.GetBaseUnit();
        int axisMin = (int)categoryAxis.GetMinimum();
        int axisMax = (int)categoryAxis.GetMaximum();
        int slotCount = 0;
        // Between-category placement adds one slot so each point can sit in a slot's middle. A
        // count of 4 gives 5 slots, each bounds.Width/5 wide.
        if (categoryAxis.IsBetweenCategories() || chart.IsCrossBetween())
        {
            slotCount = LabelMetrics.CountUnits(baseUnit, axisMax, axisMin, series.GetChartData().IsDate1904()) + 1;
        }
        else
        {
            slotCount = LabelMetrics.CountUnits(baseUnit, axisMax, axisMin, series.GetChartData().IsDate1904());
            // At least one slot is kept so the slotWidth division below never divides by zero.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barSpan = 0f;
        ArrayList result = new ArrayList();
        ArrayList rows = new ArrayList();
        IList seriesList = scaler.GetSeries(group, kinds);

        for (int s = 0; s < seriesList.Count; s++)
        {
            DataSeries current = (DataSeries)seriesList[s];
            // stackIndex is this series' place in the stack; only series before it in seriesList
            // add to its height.
            int stackIndex = scaler.IndexOf(current, group, kinds);
            int seriesIndex = current.GetIndex();
            // The pen is replaced by each non-null point's style, so the path uses the last
            // non-null point's pen, or the series pen if every point is null.
            Pen pen = Painter.CreatePen(current.GetLineStyle());
            ArrayList row = new ArrayList();

            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint2 point = current.GetPoints().GetAt(p);
                if (point == null)
                {
                    // A null keeps the row aligned with the category index, which the second pass
                    // relies on when it reads row[p].
                    row.Add(null);
                    continue;
                }

                pen = Painter.CreatePen(point.GetLineStyle());
                int category = int.Parse(categories[p].ToString());
                category = LabelMetrics.Normalize(baseUnit, category, series.GetChartData().IsDate1904());
                // The point's offset is its number of base units from the axis minimum, so offset
                // 3 with slots 50 wide gives position 150.
                int offset = LabelMetrics.CountUnits(baseUnit, category, axisMin, series.GetChartData().IsDate1904());
                float position = (float)(slotWidth * offset);
                // barSpan is overwritten for each point, so the up/down bars use the span from the
                // last point processed.
                barSpan = (float)(slotWidth * LabelMetrics.CountUnits(baseUnit, LabelMetrics.AlignToUnit(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnit(), (int)categoryAxis.GetMajorStep(), category, series.GetChartData().IsDate1904()), category, series.GetChartData().IsDate1904()));
                if (categoryAxis.IsBetweenCategories() || chart.IsCrossBetween())
                {
                    position += (float)(slotWidth / 2d);
                }

                float x = 0f;
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + position;
                }
                else
                {
                    // On a reversed category axis, x is measured back from the right edge.
                    x = bounds.X + bounds.Width - position;
                }

                double value = point.GetValue();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on earlier positive values, and negatives only on
                // earlier zero or negative ones. Earlier values 20 and 30 under a current 50 give
                // stacked 100.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries)seriesList[k]).GetPoints().GetAt(p);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.GetValue();
                        if (belowValue > 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries)seriesList[k]).GetPoints().GetAt(p);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.GetValue();
                        if (belowValue <= 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }

                // The total spans every series in the group, including those after this one, and
                // uses absolute values, so mixed signs still yield a positive total.
                for (int k = 0; k < seriesList.Count; k++)
                {
                    DataPoint2 other = ((DataSeries)seriesList[k]).GetPoints().GetAt(p);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // When every value in the category is zero or missing, the point is skipped
                // with a null in the row, so later positions in the row stay at the category
                // index.
                if (total == 0d)
                {
                    row.Add(null);
                    continue;
                }

                // pointY is first a distance from zeroY. Stacked 50 of total 200 is 25 percent,
                // which on a 0..100 axis 400 high gives 100 pixels.
                float pointY = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                // Error bars come from the requested series but are worked out for each series'
                // points; only the requested one registers them below.
                ValueSeries errorBars = series.GetErrorBars();
                PointF barOrigin = new PointF(x, zeroY);
                double plus = 0d;
                double minus = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                double customValue = 0d;

                if (errorBars != null && !point.IsEmpty())
                {
                    switch (errorBars.GetValueType())
                    {
                        case Layout.Option0:
                            customValue = 0d;
                            try
                            {
                                // A custom list shorter than the point index gives zero for that
                                // point, and a failed conversion is logged instead of thrown.
                                if (errorBars.GetPlusValues().Count <= p)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBars.GetPlusValues()[p]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            plus = customValue;
                            try
                            {
                                if (errorBars.GetMinusValues().Count > p)
                                {
                                    customValue = Convert.ToDouble(errorBars.GetMinusValues()[p]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            minus = customValue;
                            break;
                        case Layout.Option1:
                            // A fixed amount is used for both directions.
                            plus = errorBars.GetValue();
                            minus = plus;
                            break;
                        case Layout.Option2:
                            // A percentage of the point's own magnitude: 10 on a value of 50 gives
                            // 5 both ways.
                            plus = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are rescaled by 100/total to the same percent scale as the
                    // point, so 5 with total 200 becomes 2.5.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

                    // The error bar origin moves from the zero line by pointY in the point's
                    // direction, matching where the point is drawn.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            barOrigin.Y -= pointY;
                        }
                        else
                        {
                            barOrigin.Y += pointY;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            barOrigin.Y += pointY;
                        }
                        else
                        {
                            barOrigin.Y -= pointY;
                        }
                    }
                }

                if (current.Equals(series) && !point.IsEmpty() && errorBars != null)
                {
                    errorBars.AddErrorBar(barOrigin, plusHeight, minusHeight);
                }

                // The distance becomes a y coordinate; on a normal axis positive values go up,
                // toward smaller y, and a reversed axis flips this.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        pointY = zeroY - pointY;
                    }
                    else
                    {
                        pointY = zeroY + pointY;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = zeroY + pointY;
                    }
                    else
                    {
                        pointY = zeroY - pointY;
                    }
                }

                PointF location = new PointF(x, pointY);
                // Each location goes before the first non-null entry with a greater x, else at the
                // end. On a non-reversed axis x grows with the category, so points are appended.
                if (row.Count == 0)
                {
                    row.Add(location);
                }
                else
                {
                    int at = 0;
                    for (; at < row.Count; at++)
                    {
                        if (row[at] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)row[at];
                        if (location.X < existing.X)
                        {
                            row.Insert(at, location);
                            break;
                        }
                    }
                    if (at == row.Count)
                    {
                        row.Add(location);
                    }
                }

                // Other series in the group only supply rows for the high-low lines and up/down
                // bars below.
                if (!current.Equals(series))
                {
                    continue;
                }

                if (hasDropLines)
                {
                    Painter.DrawLine(context, x, pointY, x, baseline, dropLineStyle);
                }

                // Markers are drawn even for empty points, while label entries are made only for
                // non-empty ones.
                ParagraphBulletLayout.DrawShapeBullet(context, x, pointY, point.GetMarker(), (float)point.GetMarker().GetSize());

                if (point.IsEmpty())
                {
                    continue;
                }

                object[] entry = new object[4];
                entry[0] = seriesIndex;
                entry[1] = p;
                entry[2] = location;
                entry[3] = categoryAxis;
                result.Add(entry);
            }

            if (current.Equals(series))
            {
                // The row passed to the path still holds nulls for skipped categories.
                DrawPathCommands(context, current, (IList)row, pen, bounds);
            }

            // Every series adds a row, so rows follows seriesList order and rows[0] is the bottom
            // of the stack.
            rows.Add(row);
        }

        // The second pass works per category across all series rows, using screen y, where a
        // larger y is lower.
        for (int p = 0; p < categoryCount; p++)
        {
            bool hasLow = false;
            bool hasHigh = false;
            float lowY = 0f;
            float highY = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int s = 0; s < rows.Count; s++)
            {
                ArrayList row = (ArrayList)rows[s];
                // Rows can be shorter than the category count, so both the length and a null entry
                // are checked.
                if (row.Count <= p || row[p] == null)
                {
                    continue;
                }

                PointF location = (PointF)row[p];
                centerX = location.X;
                // lowY tracks the largest y and highY the smallest. For ys 300, 200, 250, low
                // becomes 300, then high 200, and 250 changes neither.
                if (!hasLow)
                {
                    lowY = location.Y;
                    hasLow = true;
                }
                else if (!hasHigh)
                {
                    if (lowY < location.Y)
                    {
                        highY = lowY;
                        lowY = location.Y;
                    }
                    else
                    {
                        highY = location.Y;
                    }
                    hasHigh = true;
                }
                else
                {
                    if (lowY < location.Y)
                    {
                        lowY = location.Y;
                    }
                    if (highY > location.Y)
                    {
                        highY = location.Y;
                    }
                }

                // The first and last series in the group bound the up/down bar.
                if (s == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (s == rows.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // The line is drawn only when there are at least two points and FitsWithin accepts the
            // segment. The segment's coordinates are passed by reference.
            if (series.HasHighLowLines() && hasLow && hasHigh && FitsWithin(bounds, ref centerX, ref lowY, ref centerX, ref highY))
            {
                Painter.DrawLine(context, centerX, lowY, centerX, highY, highLowStyle);
            }

            // With a single series, s == 0 sets only firstY, so hasLast stays false and no bar is
            // drawn.
            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // The bar width is the span shrunk by the gap and truncated: a span of 60 with gap
                // 1.5 gives 24.
                int barWidth = (int)(barSpan / (1f + gapWidth));
                RectangleF bar = default(RectangleF);
                // firstY <= lastY means the first series sits at or above the last on screen,
                // which uses the down-bar style. The opposite case uses the up-bar style.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = centerX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawLabelBackground(context, downBarStyle, bar);
                }
                else
                {
                    bar.Width = (float)barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = centerX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawLabelBackground(context, upBarStyle, bar);
                }
            }
        }

        // Only the requested series' non-empty points appear in the result; other series are drawn
        // into context only through the shared lines and bars.
        return result;
    }
}
