/*
 * Shrinks a chart's plot rectangle to leave room for label text and, for pie-of-pie and bar-of-pie
 * charts, derives three pie sizing values from the available width. LayoutChartLabels receives two
 * series and the bounds by reference. When either series returns true from avlg, it applies both
 * series' insets through PieChartRenderer and stops after the pie sizing. Otherwise it measures
 * the label strings of two chart sub-objects with TextMeasurer2 and deflates the bounds by the
 * largest one. Results land both in bounds and in the ChartModel2 and its sub-objects, so callers
 * read both afterwards.
 */
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2 {
    private static void LayoutChartLabels(RenderContext2 context, ChartModel2 chart, ChartSeries3 firstSeries, ChartSeries3 secondSeries, ref Rectangle bounds) {
        int sampleTextKey = 10;

        if (firstSeries.avlg() || secondSeries.avlg()) {
            ChartType_Chart firstType = firstSeries.__n8527a891e224136950ff32ca();
            ChartType_Chart secondType = secondSeries.__n8527a891e224136950ff32ca();
            int secondPlotSize = 75;
            int gapWidth = 100;
            // Both insets are applied before any diameter is computed, so the width used below
            // already excludes them.
            PieChartRenderer.ApplyChartInset(chart, ref bounds, firstSeries);
            PieChartRenderer.ApplyChartInset(chart, ref bounds, secondSeries);

            // If both series are pie-of-pie, the second series' values win because its block runs
            // last.
            if (firstType == ChartType_Chart.PiePie || secondType == ChartType_Chart.PiePie) {
                if (firstType == ChartType_Chart.PiePie) {
                    secondPlotSize = firstSeries.__n624b60c58c9d8bfb6ff1886c();
                    gapWidth = firstSeries.__n4523540f1504cd17100c4835();
                }
                if (secondType == ChartType_Chart.PiePie) {
                    secondPlotSize = secondSeries.__n624b60c58c9d8bfb6ff1886c();
                    gapWidth = secondSeries.__n4523540f1504cd17100c4835();
                }
                // The width is divided among two full pie widths, the second plot counted twice
                // and the gap once; for example, width 400, plot size 75 and gap 100 give 40000 /
                // 450 = 88 in integer division.
                int pieDiameter = 100 * bounds.Width / (200 + 2 * secondPlotSize + gapWidth);
                // The diameter is capped at half the height; with a height of 100, the 88 above
                // becomes 50.
                if (pieDiameter > bounds.Height / 2) {
                    chart.aghq(bounds.Height / 2);
                } else {
                    chart.aghq(pieDiameter);
                }
                // Both values are percentages of chart.aghp() truncated to int; if aghp returns
                // 50, plot size 75 gives 37 and gap 100 gives 50.
                chart.aghb((int) (chart.aghp() * secondPlotSize / 100f));
                chart.__n4a44dc15364204a80fe80e90((int) (chart.aghp() * gapWidth / 100f));
                return;
            }

            if (firstType == ChartType_Chart.PieBar || secondType == ChartType_Chart.PieBar) {
                if (firstType == ChartType_Chart.PieBar) {
                    secondPlotSize = firstSeries.__n624b60c58c9d8bfb6ff1886c();
                    gapWidth = firstSeries.__n4523540f1504cd17100c4835();
                }
                if (secondType == ChartType_Chart.PieBar) {
                    secondPlotSize = secondSeries.__n624b60c58c9d8bfb6ff1886c();
                    gapWidth = secondSeries.__n4523540f1504cd17100c4835();
                }
                // Bar-of-pie counts the second plot once and half the gap; width 400, plot 75 and
                // gap 100 give 40000 / 325 = 123.
                int pieDiameter = 100 * bounds.Width / (200 + secondPlotSize + gapWidth / 2);
                if (pieDiameter > bounds.Height / 2) {
                    chart.aghq(bounds.Height / 2);
                } else {
                    chart.aghq(pieDiameter);
                }
                chart.aghb((int) (chart.aghp() * secondPlotSize / 100f));
                // The gap is halved again here, so an aghp of 123 with gap 100 yields 61.
                chart.__n4a44dc15364204a80fe80e90((int) (chart.aghp() * gapWidth / 100f / 2f));
                return;
            }

            // Any other avlg chart type only gets the insets and this rounding call, without the
            // minimum-size clamp at the end.
            MathHelper.rci(ref bounds);
            return;
        }

        // When neither series returns true from avlh, bounds are left exactly as passed in.
        if (!firstSeries.avlh() && !secondSeries.avlh()) {
            return;
        }

        // The label limit is one fifth of one chart value wide and as tall as another; it is
        // stored on each sub-object and passed to every measurement.
        SizeF maxLabelSize = new SizeF(chart.__n5feceb66ffc86f38d952786c() * 0.2f, (float) chart.__nc6f3ac57944a531490cd3990());
        bool showCategoryLabels = chart.__n6b51d431df5d7f141cbececc().__n6f4b6612125fb3a0daecd279() != Orientation.None;
        bool showValueLabels = chart.aggz().__n6f4b6612125fb3a0daecd279() != Orientation.None;

        // Only this branch measures text and shrinks bounds; the else branch just stores the
        // limits.
        if (chart.aghf().__n4fc82b26aecb47d2868c4efb()) {
            Size labelExtent = Size.Empty;
            int categoryOffset = 0;
            int valueOffset = 0;

            if (firstSeries.avlh() && showCategoryLabels) {
                chart.__n6b51d431df5d7f141cbececc().ahxb = maxLabelSize.Width;
                chart.__n6b51d431df5d7f141cbececc().ahxc = maxLabelSize.Height;
                // A sample string is measured, half its width is handed to the label format
                // object, and tcr() on that same object is then read back as the offset.
                Size sampleSize = TextMeasurer2.aemx(context, TextLineFormatCollection.b("", sampleTextKey), chart.__n6b51d431df5d7f141cbececc().ahyc().__n5feceb66ffc86f38d952786c());
                chart.__n6b51d431df5d7f141cbececc().ahyc().__n6b86b273ff34fce19d6b804e(sampleSize.Width / 2);
                categoryOffset = chart.__n6b51d431df5d7f141cbececc().ahyc().tcr();
                // Width and height maxima are tracked separately, so the extent can pair one
                // label's width with another label's height.
                for (int index = 0; index < chart.__n6b51d431df5d7f141cbececc().ahxh.Count; index++) {
                    string text = chart.__n6b51d431df5d7f141cbececc().ahxh[index].ToString();
                    Font font = chart.__n6b51d431df5d7f141cbececc().ahyc().__n5feceb66ffc86f38d952786c();
                    int rotation = chart.__n6b51d431df5d7f141cbececc().ahyc().__nef2d127de37b942baad06145();
                    Size textSize = TextMeasurer2.aemu(chart.__n0b918943df0962bc7a1824c0(), text, rotation, font, maxLabelSize, Alignment.Center, Alignment.Center);
                    if (textSize.Width > labelExtent.Width) {
                        labelExtent.Width = textSize.Width;
                    }
                    if (textSize.Height > labelExtent.Height) {
                        labelExtent.Height = textSize.Height;
                    }
                }
            }

            // The second group writes into the same labelExtent, so the extent is the maximum
            // across both groups.
            if (secondSeries.avlh() && showValueLabels) {
                chart.aggz().ahxb = maxLabelSize.Width;
                chart.aggz().ahxc = maxLabelSize.Height;
                Size sampleSize = TextMeasurer2.aemx(context, TextLineFormatCollection.b("", sampleTextKey), chart.aggz().ahyc().__n5feceb66ffc86f38d952786c());
                chart.aggz().ahyc().__n6b86b273ff34fce19d6b804e(sampleSize.Width / 2);
                valueOffset = chart.aggz().ahyc().tcr();
                for (int index = 0; index < chart.aggz().ahxh.Count; index++) {
                    string text = chart.aggz().ahxh[index].ToString();
                    Font font = chart.aggz().ahyc().__n5feceb66ffc86f38d952786c();
                    int rotation = chart.aggz().ahyc().__nef2d127de37b942baad06145();
                    Size textSize = TextMeasurer2.aemu(chart.__n0b918943df0962bc7a1824c0(), text, rotation, font, maxLabelSize, Alignment.Center, Alignment.Center);
                    if (textSize.Width > labelExtent.Width) {
                        labelExtent.Width = textSize.Width;
                    }
                    if (textSize.Height > labelExtent.Height) {
                        labelExtent.Height = textSize.Height;
                    }
                }
            }

            // The larger of the two offsets is added only when some label was measured; an empty
            // extent leaves bounds unshrunk.
            if (labelExtent != Size.Empty) {
                if (categoryOffset < valueOffset) {
                    categoryOffset = valueOffset;
                }
                labelExtent.Width += categoryOffset;
                labelExtent.Height += categoryOffset;
            }
            // A negative Inflate shrinks every side, so a 35 by 17 extent turns a 400 by 300
            // rectangle into 330 by 266.
            bounds.Inflate(-labelExtent.Width, -labelExtent.Height);
        } else {
            if (firstSeries.avlh() && showCategoryLabels) {
                chart.__n6b51d431df5d7f141cbececc().ahxb = maxLabelSize.Width;
                chart.__n6b51d431df5d7f141cbececc().ahxc = maxLabelSize.Height;
            }
            if (secondSeries.avlh() && showValueLabels) {
                chart.aggz().ahxb = maxLabelSize.Width;
                chart.aggz().ahxc = maxLabelSize.Height;
            }
        }

        MathHelper.rci(ref bounds);
        // After rounding, each dimension is raised to at least 15 without moving X or Y; a
        // 9-pixel-wide result becomes 15 wide.
        int minimumSize = 15;
        if (bounds.Width < minimumSize) {
            bounds.Width = minimumSize;
        }
        if (bounds.Height < minimumSize) {
            bounds.Height = minimumSize;
        }
    }
}
