/*
 * Lays out one percent-stacked line series inside a plot rectangle and returns anchors for its
 * data labels. It picks the primary or secondary axes from the series kind and hands alternate
 * category axes to BuildChartRows. Otherwise it walks every series of the same kind that the
 * scaler reports, so each point can be stacked on the earlier series and scaled as a share of its
 * category total. Error bars, drop lines, markers and the line path are drawn only for the
 * requested series. The rows of positions collected from all series then feed a second pass that
 * draws high-low lines and up/down bars for each category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// Returns an ArrayList of object arrays holding seriesIndex, point index, PointF location and
    /// category axis, one for each non-empty point of series. pointCount sets how many categories
    /// are read from every series, and baseline is the Y that drop lines run down to.
    /// </summary>
    internal static ArrayList BuildLabelLayout(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, int pointCount)
    {
        ChartData chart = series.GetChart();
        // This filter goes to both scaler.GetSeries and scaler.IndexOf, so only these two line
        // kinds take part in the stacking and totals below.
        AxisKind[] kinds = new AxisKind[] { AxisKind.PercentStackedLine, AxisKind.PercentStackedLineWithMarkers };
        SeriesKind seriesKind = series.GetSeriesKind();

        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (seriesKind == SeriesKind.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        // For an alternate category axis the BuildChartRows result is returned at once, and
        // nothing below is drawn.
        if (categoryAxis.GetAxisType() == CategoryAxisKind.Alternate)
        {
            return BuildChartRows(context, series, bounds, baseline);
        }

        // zeroY is where value zero sits, found from the share of the axis range that lies above
        // zero. For a 0..100 axis that share is 1, so zeroY is bounds.Bottom when not reversed;
        // for -100..100 it is 0.5, the vertical middle.
        float zeroY;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        AxisScaler scaler = chart.GetScaler();
        int seriesCount = scaler.Count;
        float gap = series.GetGapWidth() / 100f;
        valueAxis.GetMinimum();
        valueAxis.GetMaximum();
        bool dropLines = series.HasDropLines();
        LabelStyle dropLineStyle = series.GetDropLineStyle();
        LabelStyle highLowStyle = series.GetHighLowLineStyle();
        BorderStyle upBarStyle = series.GetUpBarStyle();
        BorderStyle downBarStyle = series.GetDownBarStyle();
        ArrayList labels = new ArrayList();

        // Points sit in slot centres when between categories or when bars exist, otherwise on slot
        // edges, which needs one slot fewer. Example: width 400 with 5 points gives 5 slots of 80,
        // or 4 slots of 100; a single edge point keeps slots at 1 to avoid dividing by zero.
        int slots;
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            slots = pointCount;
        }
        else
        {
            slots = pointCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slots;
        ArrayList rows = new ArrayList();
        IList seriesList = scaler.GetSeries(seriesKind, kinds);

        for (int s = 0; s < seriesList.Count; s++)
        {
            DataSeries current = (DataSeries)seriesList[s];
            // stackIndex bounds the stacking loops below, which read the series at positions 0 to
            // stackIndex-1 of seriesList.
            int stackIndex = scaler.IndexOf(current, seriesKind, kinds);
            int seriesIndex = current.GetSeriesIndex();
            Pen pen = Painter.CreatePen(current.GetLineFormat());
            ArrayList points = new ArrayList();
            BeamGroup group = current.GetPoints();

            for (int p = 0; p < pointCount; p++)
            {
                DataPoint2 point = group.GetPoint(p);
                if (point == null)
                {
                    points.Add(null);
                    continue;
                }

                // The pen is replaced by each non-null point's format. DrawPathCommands therefore
                // receives the pen of the last non-null point, or the series pen if every point is
                // null.
                pen = Painter.CreatePen(point.GetLineFormat());
                // Example with slots of 100: p=2 gives x=201 on tick marks. With 80-wide centred
                // slots it gives 161 plus 40, which is also 201, before the offset from bounds.X
                // or the mirror for a reversed axis.
                double x = (float)slotWidth * p + 1f;
                if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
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
                // Positive values stack only on earlier positive values, and negative values stack
                // only on earlier zero or negative ones, so the two directions grow apart from
                // zero.
                double stacked = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[k]).GetPoints().GetPoint(p);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue > 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[k]).GetPoints().GetPoint(p);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetValue();
                        if (otherValue <= 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }

                // The total sums absolute values over all series, including current, so every
                // series at this category is scaled against the same 100 percent.
                for (int k = 0; k < seriesList.Count; k++)
                {
                    DataPoint2 other = ((DataSeries)seriesList[k]).GetPoints().GetPoint(p);
                    if (other == null)
                    {
                        continue;
                    }
                    total += Math.Abs(other.GetValue());
                }

                float height = 0f;
                if (total != 0d)
                {
                    // Example: earlier series 30, current 10 and another series -20 give stacked
                    // 40 and total 60, so 66.7 percent; on a 0..100 axis that is 0.667 of
                    // bounds.Height. A zero total leaves the point on zeroY.
                    height = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                }

                // These error bars belong to series, not current, so the heights computed for
                // other series are discarded and drawing happens only below when current equals
                // series.
                ValueSeries errorBars = series.GetErrorBars();
                PointF errorOrigin = new PointF((float)x, zeroY);
                double plus = 0d;
                double minus = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars != null && !point.IsEmpty())
                {
                    switch (errorBars.GetValueType())
                    {
                        case Layout.Option0:
                            // Custom values are read per point and count as 0 when the list is
                            // shorter than p+1. A failed conversion is logged and custom keeps
                            // whatever it held before.
                            double custom = 0d;
                            try
                            {
                                custom = errorBars.GetPlusValues().Count > p ? Convert.ToDouble(errorBars.GetPlusValues()[p]) : 0d;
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
                            // For this option the error is that percentage of the point's absolute
                            // value, for example 10 on a value of 30 gives 3 each way.
                            plus = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // The error amounts get the same percent-of-total scaling as the point value,
                    // and are then turned into pixels with the axis range.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                    minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

                    // The error origin moves from zeroY to the point's own Y, using the same
                    // direction rules as pointY below.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y -= height;
                        }
                        else
                        {
                            errorOrigin.Y += height;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y += height;
                        }
                        else
                        {
                            errorOrigin.Y -= height;
                        }
                    }
                }

                if (current.Equals(series) && errorBars != null && !point.IsEmpty())
                {
                    errorBars.Draw(errorOrigin, plusHeight, minusHeight);
                }

                float pointY;
                if (valueAxis.IsReversed())
                {
                    // Negative values go down from zeroY and positive ones go up, with both
                    // flipped on a reversed value axis.
                    pointY = value < 0d ? zeroY - height : zeroY + height;
                }
                else
                {
                    pointY = value < 0d ? zeroY + height : zeroY - height;
                }

                PointF location = new PointF((float)x, pointY);
                points.Add(location);

                // Only the requested series is drawn and labelled; other series only contribute
                // positions to rows.
                if (current.Equals(series))
                {
                    if (dropLines)
                    {
                        Painter.DrawLine(context, (float)x, pointY, (float)x, baseline, dropLineStyle);
                    }
                    // Every non-null point of series gets its marker, even an empty one, but only
                    // non-empty points get a label entry.
                    ParagraphBulletLayout.DrawShapeBullet(context, (float)x, pointY, point.GetMarker(), (float)point.GetMarker().GetSize());
                    if (!point.IsEmpty())
                    {
                        labels.Add(new object[] { seriesIndex, p, location, categoryAxis });
                    }
                }
            }

            if (current.Equals(series))
            {
                DrawPathCommands(context, current, points, pen, bounds);
            }
            // rows keeps the order of seriesList, and null entries keep each row aligned by
            // category index for the pass below.
            rows.Add(points);
        }

        for (int p = 0; p < pointCount; p++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float pointX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                ArrayList row = (ArrayList)rows[rowIndex];
                // The length guard skips a category if a row holds fewer entries than p+1.
                if (row.Count <= p || row[p] == null)
                {
                    continue;
                }

                PointF location = (PointF)row[p];
                pointX = location.X;
                // maxY and minY track the largest and smallest screen Y across rows. The first
                // point seeds maxY and the second decides the order, so a high-low line needs at
                // least two non-null points.
                if (!hasMax)
                {
                    maxY = location.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                    }
                    else
                    {
                        minY = location.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < location.Y)
                    {
                        maxY = location.Y;
                    }
                    if (minY > location.Y)
                    {
                        minY = location.Y;
                    }
                }

                // Up/down bars span from the first series row to the last series row. A category
                // lacking either gets no bar.
                if (rowIndex == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (rowIndex == rows.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // pointX, maxY and minY are passed by reference to FitsWithin, and the line is drawn
            // only when it returns true.
            if (series.HasHighLowLines() && hasMax && hasMin && FitsWithin(bounds, ref pointX, ref maxY, ref pointX, ref minY))
            {
                Painter.DrawLine(context, pointX, maxY, pointX, minY, highLowStyle);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // Example: slotWidth 100 with gap width 150 gives 100 / 2.5 = 40 pixels, truncated
                // to an int. pointX here comes from the last non-null row at this category.
                int barWidth = (int)(slotWidth / (1f + gap));
                RectangleF bar = default(RectangleF);
                // A first-row Y at or above the last-row Y on screen takes the down-bar style;
                // otherwise the bar spans from lastY and takes the up-bar style.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = pointX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawLabelBackground(context, downBarStyle, bar);
                }
                else
                {
                    bar.Width = (float)barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = pointX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawLabelBackground(context, upBarStyle, bar);
                }
            }
        }

        // The list holds only entries for non-empty points of series; the other series and the
        // second pass add nothing to it.
        return labels;
    }
}
