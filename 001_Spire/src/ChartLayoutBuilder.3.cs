/*
 * Computes the outline points of one series in a 100%-stacked area chart, with the chart type
 * fixed to Area100PercentStacked for every series lookup. The series grouping picks the primary or
 * secondary axis pair, and a category axis placed at Left is handed to BuildStackedSeriesPoints.
 * Otherwise the method finds the y-position of value zero and walks the series just below this one
 * in the stack (if any), then this series. For each, it maps every category to an x and every
 * cumulative share to a y, sizes and places labels only for this series, and lets AppendOutline
 * turn the point lists into the returned list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutBuilder {
    /// <summary>
    /// The returned list is filled only by AppendOutline, or by BuildStackedSeriesPoints on the
    /// Left path. pointCount is the number of categories read from each series.
    /// </summary>
    internal static ArrayList BuildSeriesPoints(RenderContext2 context, ChartModel2 chart, ChartSeries3 series, Rectangle plotArea, float baseline, int pointCount) {
        ArrayList result = new ArrayList();
        // With fewer than two categories there is no shape to draw. This guard also keeps the
        // pointCount - 1 divisor in the deviation step from reaching zero.
        if (pointCount < 2) {
            return result;
        }

        ChartGrouping grouping = series.avkw();
        ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        if (grouping == ChartGrouping.Primary) {
            categoryAxis = chart.__n6b51d431df5d7f141cbececc();
            valueAxis = chart.aghg();
        } else {
            categoryAxis = chart.aggz();
            valueAxis = chart.aghh();
        }

        // A category axis at Left takes the separate stacked layout path. Nothing below runs for
        // it.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Left) {
            return BuildStackedSeriesPoints(context, chart, series, plotArea, baseline, grouping);
        }

        float origin;
        // Both branches place the zero line at the same fraction max / (max - min) of the height,
        // measured from opposite edges. For example, with Y 0, height 200, min -50 and max 150,
        // the else branch gives 150 and the first branch gives 200 - 150 = 50.
        if (valueAxis.__n2c624232cdd221771294dfbb()) {
            origin = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        } else {
            origin = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }

        ChartBuilder builder = chart.aghe();
        _ = builder.Count;
        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool smooth = series.__n9400f1b21cb527d7fa3d3eab();
        OutlineFormat outline = series.avkr();

        int intervals;
        // When either flag is set, the points sit in the middle of pointCount equal slots.
        // Otherwise they span pointCount - 1 gaps from edge to edge. For a width of 300 and 4
        // points, the step is 75 in the first case and 100 in the second.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
            intervals = pointCount;
        } else {
            intervals = pointCount - 1;
            if (intervals == 0) {
                intervals = 1;
            }
        }

        double step = (double)plotArea.Width / (double)intervals;
        ArrayList seriesPoints = new ArrayList();
        // stackedSeries lists every series of this grouping and type in stack order. stackIndex
        // below is a position in this list.
        IList stackedSeries = builder.avlw(grouping, new ChartType_Chart[] { chartType });
        ArrayList drawnSeries = new ArrayList();
        // The series directly below in the stack is laid out first, so that its points form the
        // lower edge of this series' area. seriesPoints ends up in the same order as drawnSeries.
        int seriesIndex = builder.avlw(series, grouping, new ChartType_Chart[] { chartType });
        ChartSeries3 previous = null;
        if (seriesIndex > 0) {
            previous = builder.avlw(seriesIndex - 1, grouping, new ChartType_Chart[] { chartType });
        }
        if (previous != null) {
            drawnSeries.Add(previous);
        }
        drawnSeries.Add(series);

        for (int s = 0; s < drawnSeries.Count; s++) {
            ChartSeries3 current = (ChartSeries3)drawnSeries[s];
            int stackIndex = builder.avlw(current, grouping, new ChartType_Chart[] { chartType });
            int index = current.avky();
            ArrayList points = new ArrayList();
            PointCollection values = builder.avlw(index).avko();

            // Skipped and flagged points are left out of the sum and the divisor. For example, 2,
            // missing, 4 gives an average of 3. Only the Manual label case uses it.
            double average = 0d;
            int averagedCount = 0;
            for (int p = 0; p < pointCount; p++) {
                DataPoint3 dataPoint = values.aeog(p);
                if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c()) {
                    average += dataPoint.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }
            if (averagedCount > 0) {
                average /= averagedCount;
            }
            double deviation = 0d;
            for (int p = 0; p < pointCount; p++) {
                DataPoint3 dataPoint = values.aeog(p);
                if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c()) {
                    deviation += (dataPoint.__n3fdba35f04dc8c462986c992() - average) * (dataPoint.__n3fdba35f04dc8c462986c992() - average);
                }
            }
            // This is a standard deviation with the divisor pointCount - 1. Only the Manual label
            // size uses it.
            deviation = Math.Sqrt(deviation / (pointCount - 1));

            for (int p = 0; p < pointCount; p++) {
                DataPoint3 point = values.aeog(p);
                // The x-position is step * p + 1, plus half a step when centred. For example, step
                // 100 and p 2 give 201, and with a step of 75 centred they give 188.5. A reversed
                // category axis measures the same offset from the right edge instead.
                double left = (float)step * p + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
                    left += (float)(step / 2d);
                }
                if (!categoryAxis.__n2c624232cdd221771294dfbb()) {
                    left = plotArea.X + left;
                } else {
                    left = plotArea.X + plotArea.Width - left;
                }

                // A missing value borrows the point at the same category from the nearest earlier
                // drawn series that has one. For the first drawn series the loop does not run, and
                // the point falls back to the baseline, so a gap drops onto the lower edge.
                if (point == null) {
                    int earlier = s;
                    while (earlier > 0) {
                        if (((ArrayList)seriesPoints[earlier - 1])[p] == null) {
                            earlier--;
                            continue;
                        }
                        points.Add((PointF)((ArrayList)seriesPoints[earlier - 1])[p]);
                        break;
                    }
                    if (s == 0) {
                        points.Add(new PointF((float)left, baseline));
                    }
                    continue;
                }

                // total is this value plus the values of every series below it in the stack.
                // absoluteSum adds the magnitudes of all stacked series at this category, which
                // turns total into a percentage of the column.
                double total = point.__n3fdba35f04dc8c462986c992();
                double absoluteSum = 0d;
                for (int row = 0; row < stackIndex; row++) {
                    DataPoint3 lower = ((ChartSeries3)stackedSeries[row]).avko().aeog(p);
                    if (lower != null) {
                        total += lower.__n3fdba35f04dc8c462986c992();
                    }
                }
                for (int k = 0; k < stackedSeries.Count; k++) {
                    DataPoint3 other = ((ChartSeries3)stackedSeries[k]).avko().aeog(p);
                    if (other != null) {
                        absoluteSum += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                    }
                }

                // For example, values of 30 below, 20 here and 50 above give a total of 50 and an
                // absoluteSum of 100, which is 50 percent. On an axis from 0 to 100 with a height
                // of 200, that is 100 pixels. An absoluteSum of zero gives a height of zero.
                float height = absoluteSum == 0d ? 0f : (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
                // Positive totals move away from the origin towards the axis maximum, and the
                // others move the opposite way. A reversed axis flips which screen direction that
                // is.
                if (valueAxis.__n2c624232cdd221771294dfbb()) {
                    if (!(total <= 0d)) {
                        height = origin + height;
                    } else {
                        height = origin - height;
                    }
                } else {
                    if (!(total <= 0d)) {
                        height = origin - height;
                    } else {
                        height = origin + height;
                    }
                }

                PointF location = new PointF((float)left, (float)height);
                points.Add(location);

                // The series below only supplies its points for the lower edge. Labels belong to
                // this series alone.
                if (!current.Equals(series)) {
                    continue;
                }

                DataLabel4 label = series.avki();
                float labelWidth = 0f;
                float labelHeight = 0f;
                if (label != null) {
                    // tickInterval is the pixel distance between adjacent value-axis ticks, or 0
                    // with fewer than two ticks. Every label size below is expressed in these
                    // units.
                    double tickInterval = valueAxis.ahxh.Count > 1 ? (double)plotArea.Height / (valueAxis.ahxh.Count - 1) : 0d;
                    switch (label.__n7902699be42c8a8e46fbbb45()) {
                    // Width and height come from two per-point lists. An index past the end of a
                    // list counts as 0. If a conversion throws, the exception is logged and size
                    // keeps its earlier value. float.TryParse leaves a size of 0 if the text does
                    // not parse.
                    case LabelPosition2.Sized: {
                        double size = 0d;
                        try {
                            size = label.__nef2d127de37b942baad06145().Count <= p ? 0d : Convert.ToDouble(label.__nef2d127de37b942baad06145()[p]);
                        } catch (Exception ex) {
                            ErrorLogger.aeqe(ex);
                        }
                        double widthValue = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(widthValue.ToString(), out labelWidth);
                        try {
                            size = label.__ne7f6c011776e8db7cd330b54().Count <= p ? 0d : Convert.ToDouble(label.__ne7f6c011776e8db7cd330b54()[p]);
                        } catch (Exception ex) {
                            ErrorLogger.aeqe(ex);
                        }
                        double heightValue = tickInterval * (size / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(heightValue.ToString(), out labelHeight);
                        break;
                    }
                    case LabelPosition2.Fixed: {
                        // A square label whose side is the label's own number scaled to ticks.
                        double sizeValue = tickInterval * (label.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(sizeValue.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    }
                    case LabelPosition2.Proportional: {
                        // The size grows with the point's value and the label's percentage.
                        double sizeValue = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (label.__n4e07408562bedb8b60ce05c1() / 100d));
                        float.TryParse(sizeValue.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    }
                    // The label sits at the series average rather than at the point. It is placed
                    // here, and the check at the end skips it.
                    case LabelPosition2.Manual: {
                        double sizeValue = tickInterval * (deviation * label.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(sizeValue.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        float averageOffset = (float)(average / (axisMax - axisMin) * plotArea.Height);
                        float top = valueAxis.__n2c624232cdd221771294dfbb() ? origin + averageOffset : origin - averageOffset;
                        label.rcy(new PointF(location.X, top), labelWidth, labelHeight);
                        break;
                    }
                    case LabelPosition2.Auto:
                        // A plot area that is wider than it is tall gives larger labels.
                        if (plotArea.Height <= plotArea.Width) {
                            labelWidth = (float)(tickInterval * 1.2);
                        } else {
                            labelWidth = (float)(tickInterval * 0.8);
                        }
                        labelHeight = labelWidth;
                        break;
                    }
                }

                if (label != null && label.__n7902699be42c8a8e46fbbb45() != LabelPosition2.Manual) {
                    label.rcy(location, labelWidth, labelHeight);
                }
            }

            // The list is added even when empty, so that seriesPoints indexes line up with
            // drawnSeries for the missing-value lookup.
            seriesPoints.Add(points);
        }

        // AppendOutline builds the result from both point lists together with the baseline,
        // smoothing and outline settings.
        AppendOutline(context, drawnSeries, seriesPoints, baseline, smooth, outline, result, categoryAxis);
        return result;
    }
}
