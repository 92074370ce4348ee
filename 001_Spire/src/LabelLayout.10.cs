/*
 * Computes screen positions for the points of one chart series and of every series stacked with
 * it, then draws the lines, markers, error bars and bars for that series. The first pass walks
 * each series in the stacking group and each category. It adds each value to the same-signed
 * values of earlier series, maps the total to a pixel position, and keeps each series' positions
 * in a list inside rows. Drawing in that pass happens only for the series passed in. The second
 * pass reads rows category by category to draw a vertical line across the highest and lowest
 * points, and a bar between the first and last series. The method returns one entry per drawn
 * point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// Returns object arrays of {seriesId, pointIndex, location, categoryAxis}, one for each point
    /// of series for which point.ᜁ() is false. dropLineEndY is the Y coordinate where the drop
    /// lines end.
    /// </summary>
    private static ArrayList BuildRows(RenderContext5 context, DataSeries series, Rectangle bounds, float dropLineEndY)
    {
        ArrayList result = new ArrayList();
        ChartData chartData = series.ᜫ();
        AxisKind[] axisKinds = new AxisKind[] { AxisKind.ᜦ, AxisKind.ᜩ };
        SeriesKind seriesKind = series.ᝃ();
        AxisScaler scaler = chartData.dto();
        int seriesCount = scaler.Count;
        // The setting is a percentage, so 150 becomes 1.5. It later narrows the bars to unitWidth
        // / (1 + gapRatio).
        float gapRatio = series.ᜁ() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categoryValues;
        // seriesKind decides which pair of axes and which category list are used. ListFilter.ᜀ
        // filters the list against series.ᜫ().ᜰ().
        if (seriesKind != SeriesKind.ᜀ)
        {
            categoryAxis = chartData.ᜣ();
            valueAxis = chartData.ᜊ();
            categoryValues = ListFilter.ᜀ((IList)chartData.dto().ᜊ(), series.ᜫ().ᜰ());
        }
        else
        {
            categoryAxis = chartData.dtm();
            valueAxis = chartData.ᜐ();
            categoryValues = ListFilter.ᜀ((IList)chartData.dto().ᜅ(), series.ᜫ().ᜰ());
        }

        // baseline is the Y coordinate of value zero. The axis span is
        // __n72e339a6c48df2d7f70e5ceb() minus __n9ba8e90e2376b82eff7294a5(). For example, with
        // bounds 300 high at Y 100 and bounds 100 and -50, the non-ᜎ branch gives 100 +
        // 100/150·300 = 300. The ᜎ branch measures the same distance up from the bottom.
        float baseline = 0f;
        if (valueAxis.ᜎ())
        {
            baseline = bounds.Bottom - (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
        }

        valueAxis.__n9ba8e90e2376b82eff7294a5();
        valueAxis.__n72e339a6c48df2d7f70e5ceb();
        bool showDropLines = series.__ndaa8f60f065c43639695d66b();
        LabelStyle dropLineStyle = series.ᜎ();
        LabelStyle highLowLineStyle = series.ablq();
        BorderStyle upBarStyle = series.ablr();
        BorderStyle downBarStyle = series.abls();
        int categoryCount = categoryValues.Count;
        ValueRange categoryRange = categoryAxis.__n7e6de8310002e8a3b1672ab1();
        int categoryMin = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int categoryMax = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        int slotCount = 0;
        // When this condition holds, one extra slot is reserved and each point is later shifted
        // half a slot, so points sit in slot centres. Otherwise the count is forced to at least 1,
        // which keeps slotWidth finite.
        if (categoryAxis.ᜌ() || chartData.__n7e6de8310002e8a3b1672ab1())
        {
            slotCount = LabelMetrics.ᜁ(categoryRange, categoryMax, categoryMin, series.ᜫ().ᜰ()) + 1;
        }
        else
        {
            slotCount = LabelMetrics.ᜁ(categoryRange, categoryMax, categoryMin, series.ᜫ().ᜰ());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, width 600 and 5 slots give 120 px per slot. Slot 2 then starts at offset
        // 240, or 300 when centred.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float unitWidth = 0f;
        ArrayList rows = new ArrayList();
        IList seriesList = scaler.ᜀ(seriesKind, axisKinds);
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)seriesList[seriesIndex];
            // stackIndex counts how many entries at the start of seriesList are stacked beneath
            // this series.
            int stackIndex = scaler.ᜀ(current, seriesKind, axisKinds);
            int seriesId = current.ablu();
            // The pen is replaced by each non-null point's pen. The path is therefore drawn with
            // the pen of the last non-null point, or with the series pen if every point is null.
            Pen pen = Painter.ᜀ(current.ᜨ());
            ArrayList points = new ArrayList();
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 point = current.ᜐ().ᜁ(pointIndex);
                if (point == null)
                {
                    // A null is kept in place so the list still holds one entry per category.
                    points.Add(null);
                    continue;
                }

                pen = Painter.ᜀ(point.ᜟ());
                // The category value must parse as an integer, or int.Parse throws.
                int category = int.Parse(categoryValues[pointIndex].ToString());
                category = LabelMetrics.ᜀ(categoryRange, category, series.ᜫ().ᜰ());
                int slot = LabelMetrics.ᜁ(categoryRange, category, categoryMin, series.ᜫ().ᜰ());
                float offset = (float)(slotWidth * slot);
                // This is recomputed for every point, and only the value from the last processed
                // point sizes the bars later. If no point was processed it stays 0, and the bars
                // have width 0.
                unitWidth = (float)(slotWidth * LabelMetrics.ᜁ(categoryRange, LabelMetrics.ᜀ(categoryAxis.__n7e6de8310002e8a3b1672ab1(), categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), category, series.ᜫ().ᜰ()), category, series.ᜫ().ᜰ()));
                if (categoryAxis.ᜌ() || chartData.__n7e6de8310002e8a3b1672ab1())
                {
                    offset += (float)(slotWidth / 2.0);
                }

                float pointX = 0f;
                // When ᜎ() is true the category axis runs right to left, with offsets measured
                // from the right edge.
                if (!categoryAxis.ᜎ())
                {
                    pointX = bounds.X + offset;
                }
                else
                {
                    pointX = bounds.X + bounds.Width - offset;
                }

                double value = point.__ne22aa5195d3e052c35b9387e();
                double stackedValue = value;
                // Positive values stack only on the positive values of earlier series, and
                // negative values only on values <= 0. For example, with earlier values 3, -2 and
                // 5, a value of 4 becomes 12 and a value of -1 becomes -3.
                if (value >= 0.0)
                {
                    for (int other = 0; other < stackIndex; other++)
                    {
                        DataPoint2 otherPoint = ((DataSeries)seriesList[other]).ᜐ().ᜁ(pointIndex);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__ne22aa5195d3e052c35b9387e();
                            if (otherValue > 0.0)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < stackIndex; other++)
                    {
                        DataPoint2 otherPoint = ((DataSeries)seriesList[other]).ᜐ().ᜁ(pointIndex);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__ne22aa5195d3e052c35b9387e();
                            if (otherValue <= 0.0)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // This is a pixel length, not a coordinate. A total of 12 over a span of 150 and a
                // height of 300 gives 24 px.
                float valueY = (float)Math.Abs(stackedValue) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                ValueSeries errorBars = series.abln();
                PointF errorAnchor = new PointF((float)pointX, baseline);
                double plusAmount = 0.0;
                double minusAmount = 0.0;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error amounts are worked out only when the series has error settings and
                // point.ᜁ() is false.
                if (errorBars != null && !point.ᜁ())
                {
                    switch (errorBars.ᜇ())
                    {
                    case Layout.Option0:
                    {
                        double amount = 0.0;
                        // A missing index gives 0. A conversion that throws is logged and amount
                        // keeps its previous value, so a failed minus entry takes the plus amount.
                        try
                        {
                            amount = errorBars.ᜅ().Count <= pointIndex ? 0.0 : Convert.ToDouble(errorBars.ᜅ()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.ᜀ(ex);
                        }
                        plusAmount = amount;
                        try
                        {
                            amount = errorBars.ᜊ().Count <= pointIndex ? 0.0 : Convert.ToDouble(errorBars.ᜊ()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.ᜀ(ex);
                        }
                        minusAmount = amount;
                        break;
                    }
                    case Layout.Option1:
                        plusAmount = errorBars.ᜁ();
                        minusAmount = plusAmount;
                        break;
                    // The amount is a percentage of the point's own unstacked value. For example,
                    // a setting of 10 with a value of -40 gives 4 on each side.
                    case Layout.Option2:
                        plusAmount = errorBars.ᜁ() * Math.Abs(value) / 100.0;
                        minusAmount = plusAmount;
                        break;
                    }

                    plusLength = (float)plusAmount / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    minusLength = (float)minusAmount / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Height;
                    // The error bar anchor is moved from the baseline by the stacked length, in
                    // the same direction the point is drawn.
                    if (valueAxis.ᜎ())
                    {
                        if (value < 0.0)
                        {
                            errorAnchor.Y -= valueY;
                        }
                        else
                        {
                            errorAnchor.Y += valueY;
                        }
                    }
                    else if (value < 0.0)
                    {
                        errorAnchor.Y += valueY;
                    }
                    else
                    {
                        errorAnchor.Y -= valueY;
                    }
                }

                // Error bars are drawn only for the series passed in, though amounts are worked
                // out for every series.
                if (current.Equals((object)series) && errorBars != null && !point.ᜁ())
                {
                    errorBars.ᜀ(errorAnchor, plusLength, minusLength);
                }

                // Screen Y grows downward. On a non-ᜎ axis a positive value therefore moves up, to
                // baseline minus its length.
                if (valueAxis.ᜎ())
                {
                    valueY = value < 0.0 ? baseline - valueY : baseline + valueY;
                }
                else
                {
                    valueY = value < 0.0 ? baseline + valueY : baseline - valueY;
                }

                PointF location = new PointF(pointX, valueY);
                // Non-null positions are kept in ascending X order, which matters when the
                // category axis runs right to left. A point with an equal X goes after the
                // existing ones. Nulls keep their slots and do not affect the ordering.
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    int insertIndex = 0;
                    for (; insertIndex < points.Count; insertIndex++)
                    {
                        if (points[insertIndex] != null)
                        {
                            PointF existing = (PointF)points[insertIndex];
                            if (location.X < existing.X)
                            {
                                points.Insert(insertIndex, location);
                                break;
                            }
                        }
                    }
                    if (insertIndex == points.Count)
                    {
                        points.Add(location);
                    }
                }

                // Drop lines, markers and result entries are produced only for the series passed
                // in. Each drop line runs vertically from the point to dropLineEndY.
                if (current.Equals((object)series))
                {
                    if (showDropLines)
                    {
                        Painter.ᜁ(context, pointX, valueY, pointX, dropLineEndY, dropLineStyle);
                    }
                    ParagraphBulletLayout.DrawShapeBullet(context, (float)pointX, (float)valueY, point.ᜃ(), (float)point.ᜃ().ᜃ());
                    if (!point.ᜁ())
                    {
                        result.Add(new object[] { seriesId, pointIndex, location, categoryAxis });
                    }
                }
            }

            // Only the series passed in gets a path. The points of every series still go into
            // rows, because the second pass needs all of them.
            if (current.Equals((object)series))
            {
                DrawPathCommands(context, current, (IList)points, pen, bounds);
            }
            rows.Add(points);
        }

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            // maxY and minY are screen coordinates, so maxY is the point lowest on screen. A line
            // needs points from at least two rows.
            bool hasMaxY = false;
            bool hasMinY = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                ArrayList row = (ArrayList)rows[rowIndex];
                if (row.Count <= categoryIndex || row[categoryIndex] == null)
                {
                    continue;
                }

                PointF rowPoint = (PointF)row[categoryIndex];
                // lineX ends as the X of the last row that has a point in this category.
                lineX = rowPoint.X;
                if (!hasMaxY)
                {
                    maxY = rowPoint.Y;
                    hasMaxY = true;
                }
                else if (!hasMinY)
                {
                    if (maxY < rowPoint.Y)
                    {
                        minY = maxY;
                        maxY = rowPoint.Y;
                    }
                    else
                    {
                        minY = rowPoint.Y;
                    }
                    hasMinY = true;
                }
                else
                {
                    if (maxY < rowPoint.Y)
                    {
                        maxY = rowPoint.Y;
                    }
                    if (minY > rowPoint.Y)
                    {
                        minY = rowPoint.Y;
                    }
                }

                // The first series is the open value and the last row is the close value.
                if (rowIndex == 0)
                {
                    openY = rowPoint.Y;
                    hasOpen = true;
                }
                else if (rowIndex == rows.Count - 1)
                {
                    closeY = rowPoint.Y;
                    hasClose = true;
                }
            }

            // FitsWithin receives the coordinates by reference and must return true before the
            // line is drawn.
            if (series.__n9ba8e90e2376b82eff7294a5() && hasMaxY && hasMinY && FitsWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
            {
                Painter.ᜁ(context, lineX, maxY, lineX, minY, highLowLineStyle);
            }

            // With a single row, index 0 counts only as open, so no bar is drawn.
            if (series.__n956e6de7a9f35b6174829277() && hasOpen && hasClose)
            {
                // For example, a unitWidth of 120 with a gapRatio of 1.5 gives a bar 48 px wide,
                // centred on lineX.
                int barWidth = (int)(unitWidth / (1f + gapRatio));
                RectangleF barRect = default(RectangleF);
                // When the first row's point is at or above the last row's on screen, downBarStyle
                // fills downward from openY. Otherwise upBarStyle fills from closeY. Equal
                // positions give a bar of zero height.
                if (openY <= closeY)
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = closeY - openY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = openY;
                    DrawLabelBackground(context, downBarStyle, barRect);
                }
                else
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = openY - closeY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = closeY;
                    DrawLabelBackground(context, upBarStyle, barRect);
                }
            }
        }

        return result;
    }
}
