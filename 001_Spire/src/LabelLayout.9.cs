/*
 * Lays out one line-chart series inside a rectangle and draws it, returning label entries for its
 * non-empty points. When the category axis is a date axis, the whole job goes to BuildRows
 * instead. Otherwise every line series of the same series kind is mapped to per-category points,
 * each point stacked on the same-signed values of the series before it. Only the series passed in
 * draws error bars, drop lines, markers and its path. A second pass over the collected point lists
 * then draws high-low lines and up/down bars for each category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// Each returned entry is an object array of series index, category index, point position and
    /// category axis. dropLineEnd is the y at which drop lines stop, and categoryCount is how many
    /// points are read from every series.
    /// </summary>
    internal static ArrayList BuildLabelPositions(RenderContext5 context, DataSeries series, Rectangle bounds, float dropLineEnd, int categoryCount)
    {
        ArrayList labels = new ArrayList();
        ChartData chartData = series.GetChartData();
        // These two kinds pick the line series from the scaler, both for drawing and for stacking.
        AxisKind[] kinds = new AxisKind[2];
        kinds[0] = AxisKind.Line;
        kinds[1] = AxisKind.LineMarkers;
        SeriesKind seriesKind = series.GetSeriesKind();

        AxisRange categoryAxis;
        AxisRange valueAxis;
        // Secondary series use the secondary axis pair; every other kind uses the primary pair.
        if (seriesKind == SeriesKind.Secondary)
        {
            categoryAxis = chartData.GetSecondaryCategoryAxis();
            valueAxis = chartData.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = chartData.GetPrimaryCategoryAxis();
            valueAxis = chartData.GetPrimaryValueAxis();
        }

        if (categoryAxis.GetAxisMode() == AxisMode.Date)
        {
            return BuildRows(context, series, bounds, dropLineEnd);
        }

        // zeroY is the pixel y of value zero. For example, with max 10, min -10, a height of 200
        // and Y 0, zeroY = 0 + 10/20*200 = 100. A reversed axis measures from the bottom edge
        // instead.
        float zeroY;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        AxisScaler scaler = chartData.GetAxisScaler();
        int seriesCount = scaler.Count;
        // The gap width is a percentage, so 150 becomes 1.5; it is used only for the up/down bar
        // width.
        float gapRatio = series.GetGapWidth() / 100f;
        bool hasDropLines = series.HasDropLines();
        LabelStyle dropLineStyle = series.GetDropLineStyle();
        LabelStyle highLowLineStyle = series.GetHighLowLineStyle();
        BorderStyle upBarStyle = series.GetUpBarStyle();
        BorderStyle downBarStyle = series.GetDownBarStyle();

        // Between categories, or when bar series are present, each category gets its own slot and
        // its point sits in the middle of it. Otherwise points sit on the slot edges, so 5
        // categories across a width of 400 give 4 slots of 100. A single category still gets one
        // slot, which keeps the width division from being by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || chartData.HasBarSeries())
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
        // stackIndex is this series' place in the list; the series before it are summed into its
        // values.
        IList lineSeries = scaler.GetSeries(seriesKind, kinds);
        for (int s = 0; s < lineSeries.Count; s++)
        {
            DataSeries current = (DataSeries)lineSeries[s];
            int stackIndex = scaler.IndexOf(current, seriesKind, kinds);
            int seriesIndex = current.GetIndex();
            // The pen is replaced by each non-null point's line format, so the path is drawn with
            // the format of the last non-null point.
            Pen pen = Painter.CreatePen(current.GetLineFormat());
            ArrayList points = new ArrayList();
            BeamGroup dataPoints = current.GetPoints();
            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint2 point = dataPoints.GetPoint(p);
                if (point == null)
                {
                    // The null placeholder keeps index p matched to category p, which the second
                    // pass depends on.
                    points.Add(null);
                    continue;
                }

                pen = Painter.CreatePen(point.GetLineFormat());
                // With a slot width of 80 and points between categories, category 2 lands at 160 +
                // 1 + 40 = 201 before the bounds offset. A reversed axis mirrors this from the
                // right edge.
                double x = (float)slotWidth * p + 1f;
                if (categoryAxis.IsBetweenCategories() || chartData.HasBarSeries())
                {
                    x += (float)(slotWidth / 2d);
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
                double stackedValue = value;
                // Non-negative values add the positive values below them, and negative values add
                // the non-positive ones. With earlier values 3 and -2, a value of 4 stacks to 7
                // and a value of -1 stacks to -3.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries)lineSeries[k]).GetPoints().GetPoint(p);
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
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries)lineSeries[k]).GetPoints().GetPoint(p);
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

                // This is the pixel distance from zeroY. It comes from the absolute stacked value,
                // and its direction is chosen later from the sign of the point's own value. For
                // example, 7 over a range of 20 with a height of 200 gives 70.
                float offset = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                // Error bars always come from the series passed in. An origin is computed for
                // every line series, but bars are drawn only for that series.
                ValueSeries errorBars = series.GetErrorBars();
                PointF errorOrigin = new PointF((float)x, zeroY);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null && !point.IsEmpty())
                {
                    switch (errorBars.GetKind())
                    {
                        // Custom bars read per-category plus and minus lists; an index beyond a
                        // list gives 0. Conversion errors are logged so that layout goes on.
                        case Layout.Option0:
                            double custom = 0d;
                            try
                            {
                                custom = errorBars.GetPlusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            plus = custom;
                            try
                            {
                                custom = errorBars.GetMinusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            minus = custom;
                            break;
                        case Layout.Option1:
                            plus = errorBars.GetValue();
                            minus = plus;
                            break;
                        case Layout.Option2:
                            // The percentage applies to the unstacked value, so 10 percent of -4
                            // gives 0.4 on each side.
                            plus = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    // This moves the origin to the point's own y, using the same sign rules as y
                    // below.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y -= offset;
                        }
                        else
                        {
                            errorOrigin.Y += offset;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y += offset;
                        }
                        else
                        {
                            errorOrigin.Y -= offset;
                        }
                    }
                }

                if (errorBars != null && current.Equals(series) && !point.IsEmpty())
                {
                    errorBars.Draw(errorOrigin, plusLength, minusLength);
                }

                float y;
                if (valueAxis.IsReversed())
                {
                    // On an axis that is not reversed, positive values go up the screen, which
                    // means a smaller y.
                    y = value < 0d ? zeroY - offset : zeroY + offset;
                }
                else
                {
                    y = value < 0d ? zeroY + offset : zeroY - offset;
                }

                PointF position = new PointF((float)x, y);
                points.Add(position);
                // Other line series only supply points to the second pass. Empty points still draw
                // a marker, but they add no label.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        Painter.DrawLine(context, (float)x, y, (float)x, dropLineEnd, dropLineStyle);
                    }
                    ParagraphBulletLayout.DrawShapeBullet(context, (float)x, y, point.GetMarker(), (float)point.GetMarker().GetSize());
                    if (!point.IsEmpty())
                    {
                        labels.Add(new object[] { seriesIndex, p, position, categoryAxis });
                    }
                }
            }

            if (current.Equals(series))
            {
                // The path is drawn once per series, after all of its points are known.
                DrawPathCommands(context, current, points, pen, bounds);
            }
            seriesPoints.Add(points);
        }

        // For each category, bottomY ends as the largest screen y and topY as the smallest, but
        // only once two series have a point there.
        for (int p = 0; p < categoryCount; p++)
        {
            bool hasBottom = false;
            bool hasTop = false;
            float bottomY = 0f;
            float topY = 0f;
            float barX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int s = 0; s < seriesPoints.Count; s++)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count <= p || points[p] == null)
                {
                    continue;
                }

                PointF position = (PointF)points[p];
                // barX ends as the x of the last series with a point in this category.
                barX = position.X;
                // For y values 120, 80 and 150, the first sets bottom to 120, the second sets top
                // to 80, and the third widens bottom to 150.
                if (!hasBottom)
                {
                    bottomY = position.Y;
                    hasBottom = true;
                }
                else if (!hasTop)
                {
                    if (bottomY < position.Y)
                    {
                        topY = bottomY;
                        bottomY = position.Y;
                    }
                    else
                    {
                        topY = position.Y;
                    }
                    hasTop = true;
                }
                else
                {
                    if (bottomY < position.Y)
                    {
                        bottomY = position.Y;
                    }
                    if (topY > position.Y)
                    {
                        topY = position.Y;
                    }
                }

                // Up/down bars join the first and the last line series. If either has no point
                // here, no bar is drawn.
                if (s == 0)
                {
                    firstY = position.Y;
                    hasFirst = true;
                }
                else if (s == seriesPoints.Count - 1)
                {
                    lastY = position.Y;
                    hasLast = true;
                }
            }

            // FitsWithin takes the segment's coordinates by reference, and the line is drawn only
            // when it accepts them.
            if (series.HasHighLowLines() && hasBottom && hasTop && FitsWithin(bounds, ref barX, ref bottomY, ref barX, ref topY))
            {
                Painter.DrawLine(context, barX, bottomY, barX, topY, highLowLineStyle);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // A slot of 100 with a 150 percent gap gives a bar width of 100 / 2.5 = 40.
                int barWidth = (int)(slotWidth / (1f + gapRatio));
                RectangleF bar = default(RectangleF);
                // When the first series lies at or above the last on screen, the down-bar style is
                // used; otherwise the up-bar style is used. In both cases the bar spans the two y
                // values and is centred on barX.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = barX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawLabelBackground(context, downBarStyle, bar);
                }
                else
                {
                    bar.Width = (float)barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = barX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawLabelBackground(context, upBarStyle, bar);
                }
            }
        }

        return labels;
    }
}
