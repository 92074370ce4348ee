/*
 * Lays out one line-type series inside a plot rectangle and collects the label positions that are
 * rendered later. LayoutSeries maps each category to a horizontal slot and each value to a
 * vertical offset from baseY. It sizes and places error bars, drop lines and the series path for
 * the given series only. It also keeps every line series' points so it can draw high-low lines and
 * up/down bars for each category. It returns an ArrayList of four-element entries, which
 * RenderEntries then unpacks in the same order to place each label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Walks entries built by LayoutSeries, where each element is an object[4] holding series
    /// index, point index, PointF and category axis in that order; a different layout in the list
    /// would throw on the casts.
    /// </summary>
    internal static void RenderEntries(RenderContext2 context, ChartModel2 model, ArrayList entries)
    {
        for (int index = 0; index < entries.Count; index++)
        {
            object[] entry = (object[])entries[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF point = (PointF)entry[2];
            AxisScale axis = (AxisScale)entry[3];
            // The label offset is recomputed for every entry from the model value times
            // MathHelper.rcd and truncated toward zero, so for example 2.5 × 3 gives 7.
            int offset = (int)(model.__n5feceb66ffc86f38d952786c() * MathHelper.rcd);
            PositionLabel(context, axis, seriesIndex, pointIndex, point, offset);
        }
    }

    /// <summary>
    /// Only `series` gets drawing, error bars, drop lines and label entries, while every series in
    /// its grouping contributes points for the high-low and up/down bar pass at the end; minValue
    /// is the value-axis baseline that maps to baseY.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext2 context, ChartSeries3 series, Rectangle bounds, float baseY, double minValue)
    {
        ChartModel2 chart = series.avkg();
        // Restricts the grouping's series list to plain line and line-with-markers series when
        // fetched from the builder below.
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] lineTypes = new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[]
        {
            Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line,
            Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineWithDataMarkers
        };
        ChartGrouping grouping = series.avkw();
        ChartBuilder builder = chart.aghe();
        // Gap width arrives as a percentage, so 150 becomes 1.5 and later divides the up/down bar
        // width.
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // Secondary grouping reads the other pair of axes and the other category list, so points
        // are scaled against the axes they are plotted on.
        if (grouping == ChartGrouping.Secondary)
        {
            categoryAxis = chart.__n6b51d431df5d7f141cbececc();
            valueAxis = chart.aghg();
            categories = ChartLayoutHelper2.CollectDescendants(chart.aghe().avlv(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = chart.aggz();
            valueAxis = chart.aghh();
            categories = ChartLayoutHelper2.CollectDescendants(chart.aghe().avlx(), chart.__n9f14025af0065b30e47e23eb());
        }

        double maxValue;
        // When this axis flag is set, the max, min and the caller's minValue all go through ahxv,
        // so every term of the offset formula uses the same transformed scale.
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            maxValue = valueAxis.ahxv(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        double minScale;
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            minScale = valueAxis.ahxv(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minScale = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            minValue = valueAxis.ahxv(minValue);
        }

        bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        OutlineFormat dropLines = series.avkr();
        OutlineFormat highLowLines = series.avks();
        AxisLabel upBars = series.__n4e07408562bedb8b60ce05c1();
        AxisLabel downBars = series.avku();
        int pointCount = categories.Count;
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // With either flag set there is one extra slot and points sit in the middle of a slot;
        // otherwise slotCount is forced to at least 1 so the width division below cannot be by
        // zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = AxisLabelLayout.paf(range, maxCategory, minCategory, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.paf(range, maxCategory, minCategory, chart.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: a 600-pixel-wide plot with 6 slots gives slotWidth 100.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        ArrayList labelEntries = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        IList lineSeries = builder.avlw(grouping, lineTypes);

        for (int s = 0; s < lineSeries.Count; s++)
        {
            ChartSeries3 current = (ChartSeries3)lineSeries[s];
            // The return value of this overload is not used here.
            builder.avlw(current, grouping, lineTypes);
            int seriesIndex = current.avky();
            ArrayList points = new ArrayList();

            double average = 0d;
            int averageCount = 0;
            // The mean for standard-deviation error bars is taken over `series` (not `current`),
            // skipping null points and points rejected by either flag.
            for (int k = 0; k < pointCount; k++)
            {
                DataPoint3 dataPoint = series.avko().aeog(k);
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.__n6b86b273ff34fce19d6b804e())
                {
                    continue;
                }
                average += dataPoint.__n3fdba35f04dc8c462986c992();
                averageCount++;
            }
            if (averageCount > 0)
            {
                average /= averageCount;
            }

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                // A missing or flagged point keeps its place as a null so later per-index reads
                // across series stay aligned; that null is never drawn or compared.
                DataPoint3 row = current.avko().aeog(pointIndex);
                if (row == null || row.__n5feceb66ffc86f38d952786c())
                {
                    points.Add(null);
                    continue;
                }

                // Category text must parse as an integer, or int.Parse throws.
                int category = int.Parse(categories[pointIndex].ToString());
                category = AxisLabelLayout.pag(range, category, chart.__n9f14025af0065b30e47e23eb());
                int slot = AxisLabelLayout.paf(range, category, minCategory, chart.__n9f14025af0065b30e47e23eb());
                // Example: slot 2 with slotWidth 100 gives offsetX 200, and the half-slot shift
                // below makes it 250.
                float offsetX = (float)(slotWidth * slot);
                // barWidth is overwritten on every point, so the up/down bars at the end use the
                // width computed for the last point visited.
                barWidth = (float)(slotWidth * AxisLabelLayout.paf(range, AxisLabelLayout.pag(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, chart.__n9f14025af0065b30e47e23eb()), category, chart.__n9f14025af0065b30e47e23eb()));
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float x;
                // When this category-axis flag is set, x is measured from the right edge instead
                // of the left, reversing category order on screen.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    x = bounds.X + offsetX;
                }
                else
                {
                    x = bounds.X + bounds.Width - offsetX;
                }

                float y = baseY;
                float value = (float)row.__n3fdba35f04dc8c462986c992();
                // Example: value 30, minValue 0, max 100, min 0 and height 200 give offsetY 60, so
                // y becomes baseY − 60 unless the value axis is reversed.
                float offsetY = (float)(value - minValue) / (float)(maxValue - minScale) * bounds.Height;
                DataLabel4 errorBars = series.avki();
                PointF barPoint = new PointF(x, baseY);
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    double scaled;
                    // One tick step in pixels, height divided by the gaps between ticks; with
                    // fewer than two ticks it is 0 and every error bar length becomes 0 except the
                    // standard-deviation path.
                    double tickInterval = valueAxis.ahxh.Count > 1 ? (double)bounds.Height / (valueAxis.ahxh.Count - 1) : 0d;
                    switch (errorBars.__n7902699be42c8a8e46fbbb45())
                    {
                        case LabelPosition2.Custom:
                        {
                            double customValue = 0d;
                            try
                            {
                                // Plus and minus lengths come from two lists indexed by
                                // pointIndex; an index past the end gives 0, while a failed
                                // conversion is logged and leaves customValue at its previous
                                // value.
                                if (errorBars.__nef2d127de37b942baad06145().Count <= pointIndex)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            // Converts a data amount to pixels in tick steps: tickInterval 40,
                            // custom 5 and axis unit 10 give 20 pixels.
                            scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            // The length goes through text and float.TryParse, so an unparsable
                            // string leaves the length at 0.
                            float.TryParse(scaled.ToString(), out plusLength);

                            try
                            {
                                if (errorBars.__ne7f6c011776e8db7cd330b54().Count <= pointIndex)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out minusLength);
                            break;
                        }
                        case LabelPosition2.FixedValue:
                            scaled = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.Percentage:
                            // Percentage of the point's own value: value 50, unit 10, 20 percent
                            // and tickInterval 40 give 40 × 5 × 0.2 = 40 pixels.
                            scaled = tickInterval * (row.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.StandardDeviation:
                        {
                            // Standard deviation is drawn once per point at the series mean rather
                            // than at the point, so it is excluded from the per-point drawing
                            // below.
                            scaled = tickInterval * errorBars.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            float meanY = baseY - (float)((average - minValue) / (maxValue - minScale) * bounds.Height);
                            PointF meanPoint = new PointF(barPoint.X, meanY);
                            errorBars.rcy(meanPoint, plusLength, minusLength);
                            break;
                        }
                        case LabelPosition2.StandardError:
                            // Standard error uses a fixed length, 1.2 ticks on a plot no taller
                            // than it is wide and 0.8 ticks otherwise.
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

                    // Moves the error bar anchor to the point's own height, using the same
                    // reversal rule as y below.
                    if (errorBars.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            barPoint.Y += offsetY;
                        }
                        else
                        {
                            barPoint.Y -= offsetY;
                        }
                    }
                }

                if (current.Equals(series) && errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                {
                    errorBars.rcy(barPoint, plusLength, minusLength);
                }

                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    y += offsetY;
                }
                else
                {
                    y -= offsetY;
                }

                PointF point = new PointF(x, y);
                // Points are kept sorted by x so the path runs left to right even on a reversed
                // axis; nulls are skipped while comparing, and if no later x is found the point is
                // appended.
                if (points.Count == 0)
                {
                    points.Add(point);
                }
                else
                {
                    int position;
                    for (position = 0; position < points.Count; position++)
                    {
                        if (points[position] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)points[position];
                        if (point.X < existing.X)
                        {
                            points.Insert(position, point);
                            break;
                        }
                    }
                    // After an insert the count grows past position, so the point is not appended
                    // a second time.
                    if (position == points.Count)
                    {
                        points.Add(point);
                    }
                }

                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        // Drop lines run straight down from the point to baseY.
                        dropLines.__n5feceb66ffc86f38d952786c(x, y, x, baseY);
                    }
                    row.amid().atgz(x, y);
                    // Entry layout must match the casts in RenderEntries.
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = pointIndex;
                    entry[2] = point;
                    entry[3] = categoryAxis;
                    labelEntries.Add(entry);
                }
            }

            // A path needs at least two entries in the list; null gaps are still passed through.
            if (current.Equals(series) && points.Count > 1)
            {
                DrawRadarSeries(context, series, points, bounds);
            }
            seriesPoints.Add(points);
        }

        // For each index, finds the highest and lowest y across all series and records the y of
        // the first and last series.
        for (int k = 0; k < pointCount; k++)
        {
            bool hasBottom = false;
            bool hasTop = false;
            float bottomY = 0f;
            float topY = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int s = 0; s < seriesPoints.Count; s++)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count <= k || points[k] == null)
                {
                    continue;
                }

                PointF point = (PointF)points[k];
                centerX = point.X;
                // topY holds the smaller screen y, which is higher on the plot, and bottomY the
                // larger, so two series are needed before a high-low line can be drawn.
                if (!hasBottom)
                {
                    bottomY = point.Y;
                    hasBottom = true;
                }
                else if (!hasTop)
                {
                    if (bottomY < point.Y)
                    {
                        topY = bottomY;
                        bottomY = point.Y;
                    }
                    else
                    {
                        topY = point.Y;
                    }
                    hasTop = true;
                }
                else
                {
                    if (bottomY < point.Y)
                    {
                        bottomY = point.Y;
                    }
                    if (topY > point.Y)
                    {
                        topY = point.Y;
                    }
                }

                // Because of the else-if, a single series sets only firstY, and up/down bars need
                // at least two series.
                if (s == 0)
                {
                    firstY = point.Y;
                    hasFirst = true;
                }
                else if (s == seriesPoints.Count - 1)
                {
                    lastY = point.Y;
                    hasLast = true;
                }
            }

            if (series.__nf5ca38f748a1d6eaf726b8a4() && hasBottom && hasTop)
            {
                highLowLines.__n5feceb66ffc86f38d952786c(centerX, bottomY, centerX, topY);
            }

            if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // Example: barWidth 40 with gapRatio 1.5 gives 40 / 2.5 = 16 pixels.
                int barPixelWidth = (int)(barWidth / (1f + gapRatio));
                RectangleF barRect = default(RectangleF);
                // When the first series is higher on screen than or level with the last, the
                // down-bar format is used; otherwise the up-bar format spans from lastY down to
                // firstY.
                if (firstY <= lastY)
                {
                    barRect.Width = barPixelWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    ClampLabelBounds(context, downBars, barRect);
                }
                else
                {
                    barRect.Width = barPixelWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    ClampLabelBounds(context, upBars, barRect);
                }
            }
        }

        // Holds entries only for `series`, in point order, ready for RenderEntries.
        return labelEntries;
    }
}
