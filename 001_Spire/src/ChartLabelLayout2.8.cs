/*
 * Computes on-screen rectangles for the points of one series drawn as a stacked column chart and
 * returns them as a list of five-element object arrays. The series' grouping picks the axes and
 * the set of stacked series. From the value axis it derives a zero line and from the category axis
 * an equal slot width per category. Each point's bar is stacked on the same-signed values of the
 * series placed before it in that set. Error bars are then placed through rcy, the bar is clipped
 * to the plot area and passed to ClipToPlotArea, and its label data goes to AppendLabelRow.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2 {
    private static ArrayList CollectChartRows(RenderContext2 context, ChartSeries3 series, Rectangle plotArea) {
        ChartModel2 model = series.avkg();
        ChartGrouping grouping = series.avkw();
        // The chart type is fixed, so the series count and the series position below cover only
        // series of this type in the chosen grouping.
        ChartType_Chart chartType = ChartType_Chart.ColumnStacked;
        ChartBuilder builder = model.aghe();
        // Both settings are percentages turned into ratios, so 100 becomes 1.0 and 150 becomes
        // 1.5.
        float overlapRatio = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        ArrayList categoryIndexes;
        // Any grouping other than Primary uses the second pair of axes and the Secondary series
        // count.
        if (grouping != ChartGrouping.Primary) {
            categoryAxis = model.aggz();
            valueAxis = model.aghh();
            seriesCount = builder.avly(ChartGrouping.Secondary, chartType);
            categoryIndexes = ChartLayoutHelper2.CollectDescendants(model.aghe().avlx(), model.__n9f14025af0065b30e47e23eb());
        } else {
            categoryAxis = model.__n6b51d431df5d7f141cbececc();
            valueAxis = model.aghg();
            seriesCount = builder.avly(ChartGrouping.Primary, chartType);
            categoryIndexes = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
        }

        float baseline;
        // The zero line is found from the axis span. With min -20, max 80, a plot Y of 100, a
        // height of 200 and a bottom of 300, the else branch gives 100 + 0.8 * 200 = 260. The
        // flagged branch measures from the bottom instead and gives 140, so values there grow
        // downward.
        if (valueAxis.__n2c624232cdd221771294dfbb()) {
            baseline = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        } else {
            baseline = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }

        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        ArrayList rows = new ArrayList();
        int categoryCount = categoryIndexes.Count;
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int rangeStart = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int rangeEnd = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        // With either flag set there is one extra slot. Otherwise each offset is shifted half a
        // slot left further down, and a count of zero becomes 1 so the width division below never
        // divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c()) {
            slotCount = AxisLabelLayout.paf(range, rangeEnd, rangeStart, model.__n9f14025af0065b30e47e23eb()) + 1;
        } else {
            slotCount = AxisLabelLayout.paf(range, rangeEnd, rangeStart, model.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        ArrayList labelRows = new ArrayList();
        double mean = 0d;
        int meanCount = 0;
        // The mean is only used to place standard deviation error bars. Points that are null or
        // flagged by either check are skipped, and the division is by the number of points summed.
        for (int index = 0; index < categoryCount; index++) {
            DataPoint3 point = series.avko().aeog(index);
            if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.__n6b86b273ff34fce19d6b804e()) {
                mean += point.__n3fdba35f04dc8c462986c992();
                meanCount++;
            }
        }
        if (meanCount > 0) {
            mean /= meanCount;
        }

        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++) {
            DataPoint3 dataPoint = series.avko().aeog(pointIndex);
            // Bars share the slot with overlaps and a gap. For a slot of 100, 3 series, no overlap
            // and a 150% gap, the width is 100 / 4.5 = 22.2 and the gap is 33.3. With a 100%
            // overlap the width is 100 / 2.5 = 40 and every series starts at the same x.
            float barWidth = (float)(slotWidth / (seriesCount - overlapRatio * (seriesCount - 1) + gapRatio));
            float overlap = barWidth * overlapRatio;
            float gap = barWidth * gapRatio;
            // The stored category index is parsed from its text, mapped through pag, and turned
            // into a slot count from the range start, which sets the horizontal offset.
            int slot = int.Parse(categoryIndexes[pointIndex].ToString());
            slot = AxisLabelLayout.pag(range, slot, model.__n9f14025af0065b30e47e23eb());
            int offsetIndex = AxisLabelLayout.paf(range, slot, rangeStart, model.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotWidth * offsetIndex);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__n624b60c58c9d8bfb6ff1886c()) {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float left;
            // When the category axis flag is set, the bar is mirrored from the right edge, so the
            // series shift further down runs leftward.
            if (!categoryAxis.__n2c624232cdd221771294dfbb()) {
                left = plotArea.X + slotOffset + gap / 2f + 1f;
            } else {
                left = plotArea.X + plotArea.Width - slotOffset - gap / 2f - barWidth - 1f;
            }

            IList stackedSeries = builder.avlw(grouping, new ChartType_Chart[] { chartType });
            int seriesPosition = builder.avlw(series, grouping, new ChartType_Chart[] { chartType });
            // If the series is not found among the stacked series, the rows gathered so far are
            // returned and no label row is appended for this or later points.
            if (seriesPosition == -1) {
                return rows;
            }

            int seriesIndex = series.avky();
            if (!categoryAxis.__n2c624232cdd221771294dfbb()) {
                left += seriesPosition * (barWidth - overlap);
            } else {
                left -= seriesPosition * (barWidth - overlap);
            }

            ArrayList labelRow = new ArrayList();
            if (dataPoint != null) {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stackTop = value;
                // Positive values stack only on positive values of earlier series, and negative
                // values only on non-positive ones. With earlier values 10, -5 and 20 and a value
                // of 7, stackTop is 37. With a value of -3 it would be -8.
                if (value >= 0d) {
                    for (int below = 0; below < seriesPosition; below++) {
                        DataPoint3 belowPoint = ((ChartSeries3)stackedSeries[below]).avko().aeog(pointIndex);
                        if (belowPoint != null) {
                            double belowValue = belowPoint.__n3fdba35f04dc8c462986c992();
                            if (belowValue > 0d) {
                                stackTop += belowValue;
                            }
                        }
                    }
                } else {
                    for (int below = 0; below < seriesPosition; below++) {
                        DataPoint3 belowPoint = ((ChartSeries3)stackedSeries[below]).avko().aeog(pointIndex);
                        if (belowPoint != null) {
                            double belowValue = belowPoint.__n3fdba35f04dc8c462986c992();
                            if (belowValue <= 0d) {
                                stackTop += belowValue;
                            }
                        }
                    }
                }

                // Heights scale the absolute value by the axis span. Over a span of 100 and a
                // height of 200, a value of 7 gives 14 and a stack of 37 gives 74.
                float barHeight = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
                float stackHeight = (float)Math.Abs(stackTop) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
                bool emptyBar = false;
                if (barHeight == 0f) {
                    emptyBar = true;
                }

                DataLabel4 errorBar = series.avki();
                PointF errorOrigin = new PointF(left + barWidth / 2f, baseline);
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBar != null) {
                    double scaled;
                    // The interval is the plot height divided by one less than the ahxh count.
                    // With fewer than two entries it is 0, which collapses every error bar length
                    // except StandardDeviation's to zero.
                    double tickInterval = valueAxis.ahxh.Count > 1 ? (double)plotArea.Height / (valueAxis.ahxh.Count - 1) : 0d;
                    switch (errorBar.__n7902699be42c8a8e46fbbb45()) {
                    case LabelPosition2.Custom:
                        double customValue = 0d;
                        // A missing entry counts as 0. If the conversion throws, the exception is
                        // logged and customValue keeps the value it already held.
                        try {
                            customValue = errorBar.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[pointIndex]);
                        } catch (Exception ex) {
                            ErrorLogger.aeqe(ex);
                        }
                        scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                        // The length passes through text to a float. If parsing fails, TryParse
                        // leaves it at 0.
                        float.TryParse(scaled.ToString(), out plusLength);
                        try {
                            customValue = errorBar.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                        } catch (Exception ex) {
                            ErrorLogger.aeqe(ex);
                        }
                        scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(scaled.ToString(), out minusLength);
                        break;
                    case LabelPosition2.FixedValue:
                        scaled = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(scaled.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case LabelPosition2.Percentage:
                        scaled = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                        float.TryParse(scaled.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case LabelPosition2.StandardDeviation:
                        // A standard deviation bar is centred on the series mean rather than on
                        // the bar end, and it is drawn here. The call further down therefore
                        // excludes this case.
                        scaled = tickInterval * errorBar.__n4e07408562bedb8b60ce05c1();
                        float.TryParse(scaled.ToString(), out plusLength);
                        minusLength = plusLength;
                        float meanY = baseline - (float)(mean / (axisMax - axisMin) * plotArea.Height);
                        PointF meanOrigin = new PointF(errorOrigin.X, meanY);
                        errorBar.rcy(meanOrigin, plusLength, minusLength);
                        break;
                    case LabelPosition2.StandardError:
                        // The standard error length ignores the data and depends only on the
                        // plot's shape: 1.2 intervals when the plot is wide and 0.8 when it is
                        // tall.
                        if (plotArea.Height <= plotArea.Width) {
                            plusLength = (float)(tickInterval * 1.2);
                        } else {
                            plusLength = (float)(tickInterval * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                    }

                    // The origin moves from the zero line to the outer end of the stacked bar, in
                    // the direction set by the value sign and the axis orientation. StandardError
                    // keeps its origin, and rcy is never called for it in this method.
                    if (errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardError) {
                        if (valueAxis.__n2c624232cdd221771294dfbb()) {
                            if (value < 0d) {
                                errorOrigin.Y -= stackHeight;
                            } else {
                                errorOrigin.Y += stackHeight;
                            }
                        } else {
                            if (value < 0d) {
                                errorOrigin.Y += stackHeight;
                            } else {
                                errorOrigin.Y -= stackHeight;
                            }
                        }
                    }
                }

                if (errorBar != null && errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardError && errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation) {
                    errorBar.rcy(errorOrigin, plusLength, minusLength);
                }

                float barTop;
                // For an upward axis and a positive value, the top is the stack end, for example
                // 260 - 74 = 186. For a negative value, the bar hangs below the earlier negative
                // stack: baseline + stackHeight - barHeight.
                if (valueAxis.__n2c624232cdd221771294dfbb()) {
                    if (value < 0d) {
                        barTop = baseline - stackHeight;
                    } else {
                        barTop = baseline + stackHeight - barHeight;
                    }
                } else {
                    if (value < 0d) {
                        barTop = baseline + stackHeight - barHeight;
                    } else {
                        barTop = baseline - stackHeight;
                    }
                }

                if (dataPoint.amif().tde()) {
                    barHeight--;
                }

                RectangleF bounds = new RectangleF(left, barTop, barWidth, barHeight + 1f);
                // The bar is trimmed to the plot's top edge. The bottom is trimmed only when it
                // runs more than one unit past the plot.
                if (bounds.Y < plotArea.Y) {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1) {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // A bar lying wholly left or right of the plot area yields no row and no label
                // data.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right) {
                    if (bounds.X < plotArea.X) {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    } else if (bounds.Right > plotArea.Right) {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Clipped slivers are dropped. For a bar width of 22, the remaining width plus
                    // 1 must reach 7, so the width must be at least 6.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f) {
                        // Zero-height bars still produce a row but skip ClipToPlotArea.
                        if (!emptyBar) {
                            ClipToPlotArea(context, dataPoint, bounds, baseline, valueAxis, plotArea);
                        }

                        object[] entry = new object[5];
                        bool isAboveBaseline;
                        // A bar counts as above the zero line when its centre is. A zero value
                        // instead takes the opposite of the value axis orientation flag.
                        if (bounds.Y + bounds.Height / 2f < baseline) {
                            isAboveBaseline = true;
                        } else if (value == 0d) {
                            isAboveBaseline = !valueAxis.__n2c624232cdd221771294dfbb();
                        } else {
                            isAboveBaseline = false;
                        }

                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = bounds;
                        entry[3] = categoryAxis;
                        entry[4] = isAboveBaseline;
                        // Points carrying this flag, the same one excluded from the mean, get no
                        // row but can still add label data.
                        if (!dataPoint.__n5feceb66ffc86f38d952786c()) {
                            rows.Add(entry);
                        }

                        if (series.__neb1e33e8a81b697b75855af6()) {
                            labelRow.Add(bounds);
                            labelRow.Add(isAboveBaseline);
                        }
                    }
                }
            }

            // This is called for every point, including null ones and skipped bars, with an empty
            // row in those cases.
            AppendLabelRow(context, series, ref labelRows, labelRow);
        }

        return rows;
    }
}
