/*
 * Fits a chart's plot rectangle, passed by ref, to its two data series. When either series reports
 * mny(), both series go through PieChartRenderer.axaa. For PieOfPie or BarOfPie kinds, the method
 * then works out a pie radius from the width and the series' size and gap percentages, stores the
 * derived sizes on the chart, and shrinks bounds around the combined extent. Otherwise, if either
 * series reports moa(), it records a label area on the chart's agaw() and agax() objects and, when
 * agbc() allows, measures their opc texts and pulls bounds in by the largest label. On that path
 * bounds end at least 15 by 15.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LayoutEngine2
{
    private static void ArrangeChartBounds(RenderContext context, ChartModel chart, DataSeries primary, DataSeries secondary, ref Rectangle bounds)
    {
        // Key passed with the literal to RecordTableEnumerator.b in both label-measuring blocks
        // below.
        int stringKey = 15;
        ElementKind2 primaryKind = primary.__n8527a891e224136950ff32ca();
        ElementKind2 secondaryKind = secondary.__n8527a891e224136950ff32ca();

        if (primary.mny() || secondary.mny())
        {
            int secondSize = 75;
            int gapWidth = 100;
            PieChartRenderer.axaa(chart, ref bounds, primary);
            PieChartRenderer.axaa(chart, ref bounds, secondary);

            // A PieOfPie series takes precedence over BarOfPie, because this branch is tested
            // first and returns.
            if (primaryKind == ElementKind2.PieOfPie || secondaryKind == ElementKind2.PieOfPie)
            {
                if (primaryKind == ElementKind2.PieOfPie)
                {
                    secondSize = primary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = primary.__n4523540f1504cd17100c4835();
                }
                // When both series are PieOfPie, the secondary is read last, so its size and gap
                // values win.
                if (secondaryKind == ElementKind2.PieOfPie)
                {
                    secondSize = secondary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = secondary.__n4523540f1504cd17100c4835();
                }

                // The width holds two radii (200), two second-element radii (2 * secondSize
                // percent) and the gap percent. Example: width 600, size 75, gap 100 gives 60000 /
                // 450 = 133.
                int radius = 100 * bounds.Width / (200 + 2 * secondSize + gapWidth);
                // A second element larger than the pie is sized first and capped at half the
                // height. The pie value is then scaled back by 100 / secondSize.
                if (secondSize > 100)
                {
                    int secondRadius = secondSize * radius / 100;
                    if (secondRadius > bounds.Height / 2)
                        chart.__nd4735e3a265e16eee03f5971(bounds.Height / 2);
                    else
                        chart.__nd4735e3a265e16eee03f5971(secondRadius);

                    chart.__n6b86b273ff34fce19d6b804e(chart.__n7902699be42c8a8e46fbbb45() * 100 / secondSize);
                    chart.__n4b227777d4dd1fc61c6f884f((int)(chart.agbn() * gapWidth / 100f));
                    // dx and dy are the surplus beyond the combined extent. Inflating by minus
                    // half of each centres a box of that extent in bounds, and a negative surplus
                    // enlarges it.
                    int dx = bounds.Width - (2 * chart.agbn() + chart.agbo() + 2 * chart.__n7902699be42c8a8e46fbbb45());
                    int dy = bounds.Height - 2 * chart.__n7902699be42c8a8e46fbbb45();
                    bounds.Inflate(-dx / 2, -dy / 2);
                    return;
                }

                // The radius is capped at half the height so the pie fits vertically. The second
                // element and the gap are then percentages of agbn().
                if (radius > bounds.Height / 2)
                    chart.__n6b86b273ff34fce19d6b804e(bounds.Height / 2);
                else
                    chart.__n6b86b273ff34fce19d6b804e(radius);

                chart.__nd4735e3a265e16eee03f5971((int)(chart.agbn() * secondSize / 100f));
                chart.__n4b227777d4dd1fc61c6f884f((int)(chart.agbn() * gapWidth / 100f));
                int width = bounds.Width - (2 * chart.agbn() + chart.agbo() + 2 * chart.__n7902699be42c8a8e46fbbb45());
                int height = bounds.Height - 2 * chart.agbn();
                bounds.Inflate(-width / 2, -height / 2);
                return;
            }

            // In the bar variant the series gap value is halved, and only one secondSize enters
            // the width divisor.
            if (primaryKind == ElementKind2.BarOfPie || secondaryKind == ElementKind2.BarOfPie)
            {
                if (primaryKind == ElementKind2.BarOfPie)
                {
                    secondSize = primary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = primary.__n4523540f1504cd17100c4835() / 2;
                }
                if (secondaryKind == ElementKind2.BarOfPie)
                {
                    secondSize = secondary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = secondary.__n4523540f1504cd17100c4835() / 2;
                }

                // Example: width 600, size 75 and series gap 100 (halved to 50) gives 60000 / 325
                // = 184.
                int radius = 100 * bounds.Width / (200 + secondSize + gapWidth);
                if (secondSize > 100)
                {
                    int barSize = secondSize * radius / 100;
                    if (barSize > bounds.Height / 2)
                        chart.__nd4735e3a265e16eee03f5971(bounds.Height / 2);
                    else
                        chart.__nd4735e3a265e16eee03f5971(barSize);

                    chart.__n6b86b273ff34fce19d6b804e(chart.__n7902699be42c8a8e46fbbb45() * 100 / secondSize);
                    chart.__n4b227777d4dd1fc61c6f884f((int)(chart.agbn() * gapWidth / 100f));
                    int dx = bounds.Width - (2 * chart.agbn() + chart.agbo() + 2 * chart.__n7902699be42c8a8e46fbbb45());
                    int dy = bounds.Height - 2 * chart.__n7902699be42c8a8e46fbbb45();
                    bounds.Inflate(-dx / 2, -dy / 2);
                    return;
                }

                if (radius > bounds.Height / 2)
                    chart.__n6b86b273ff34fce19d6b804e(bounds.Height / 2);
                else
                    chart.__n6b86b273ff34fce19d6b804e(radius);

                chart.__nd4735e3a265e16eee03f5971((int)(chart.agbn() * secondSize / 100f));
                chart.__n4b227777d4dd1fc61c6f884f((int)(chart.agbn() * gapWidth / 100f));
                // Unlike the pie-of-pie case, __n7902699be42c8a8e46fbbb45() is added once rather
                // than twice to the extent.
                int width = bounds.Width - (2 * chart.agbn() + chart.agbo() + chart.__n7902699be42c8a8e46fbbb45());
                int height = bounds.Height - 2 * chart.agbn();
                bounds.Inflate(-width / 2, -height / 2);
                return;
            }

            // Any other mny() case skips the radius sizing and only passes bounds to
            // MathUtil.awzx.
            MathUtil.awzx(ref bounds);
            return;
        }

        // With neither series reporting moa(), bounds are left exactly as received and no label
        // data is stored.
        if (!primary.moa() && !secondary.moa())
            return;

        // The label box is 30% of __nd4735e3a265e16eee03f5971() wide, with its height from
        // __n4e07408562bedb8b60ce05c1(). Both measuring passes and both stores use this box.
        SizeF labelArea = new SizeF(chart.__nd4735e3a265e16eee03f5971() * 0.3f, (float)chart.__n4e07408562bedb8b60ce05c1());
        bool measurePrimary = chart.agaw().__n6f4b6612125fb3a0daecd279() != ItemKind.None;
        bool measureSecondary = chart.agax().__n6f4b6612125fb3a0daecd279() != ItemKind.None;

        // This branch first takes a fixed 13 off each side, so 26 off the width and 26 off the
        // height.
        if (chart.agbc().__n4fc82b26aecb47d2868c4efb())
        {
            bounds.Inflate(-13, -13);
            int maxWidth = 0;
            int maxHeight = 0;
            int primaryLineHeight = 0;
            int secondaryLineHeight = 0;

            if (primary.moa() && measurePrimary)
            {
                Size sample = TextMeasurer.mkd(context, RecordTableEnumerator.b("⭉", stringKey), chart.agaw().__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b());
                // Half the sample's width is stored on the font holder and read back as this
                // series' extra line height.
                chart.agaw().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sample.Width / 2);
                primaryLineHeight = chart.agaw().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
                // maxWidth and maxHeight are shared with the secondary loop, so they end as the
                // largest label over both series.
                for (int index = 0; index < chart.agaw().opc.Count; index++)
                {
                    string text = chart.agaw().opc[index].ToString();
                    Font font = chart.agaw().__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b();
                    int wrapWidth = chart.agaw().__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.mkb(chart.__n5feceb66ffc86f38d952786c(), text, wrapWidth, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                        maxWidth = size.Width;
                    if (size.Height > maxHeight)
                        maxHeight = size.Height;
                }
                chart.agaw().oow = labelArea.Width;
                chart.agaw().oox = labelArea.Height;
            }

            if (secondary.moa() && measureSecondary)
            {
                Size sample = TextMeasurer.mkd(context, RecordTableEnumerator.b("⭉", stringKey), chart.agax().__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b());
                chart.agax().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sample.Width / 2);
                secondaryLineHeight = chart.agax().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
                for (int index = 0; index < chart.agax().opc.Count; index++)
                {
                    string text = chart.agax().opc[index].ToString();
                    Font font = chart.agax().__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b();
                    int wrapWidth = chart.agax().__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.mkb(chart.__n5feceb66ffc86f38d952786c(), text, wrapWidth, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                        maxWidth = size.Width;
                    if (size.Height > maxHeight)
                        maxHeight = size.Height;
                }
                chart.agax().oow = labelArea.Width;
                chart.agax().oox = labelArea.Height;
            }

            // Extra line height is added only if some label had height. The larger of the two
            // series values is used, e.g. 20 + max(6, 8) = 28.
            if (maxHeight > 0)
            {
                if (primaryLineHeight < secondaryLineHeight)
                    primaryLineHeight = secondaryLineHeight;
                maxHeight += primaryLineHeight;
            }
            // Inflate takes these amounts from each side, so the width shrinks by twice maxWidth
            // and the height by twice maxHeight.
            bounds.Inflate(-maxWidth, -maxHeight);
        }
        else
        {
            // Without measurement, the label box is still stored so later code has a size for each
            // series that has items.
            if (primary.moa() && measurePrimary)
            {
                chart.agaw().oow = labelArea.Width;
                chart.agaw().oox = labelArea.Height;
            }
            if (secondary.moa() && measureSecondary)
            {
                chart.agax().oow = labelArea.Width;
                chart.agax().oox = labelArea.Height;
            }
        }

        MathUtil.awzx(ref bounds);
        // Earlier shrinking can drive the size below zero. Each dimension is raised to 15 so a
        // drawable area remains.
        int minimumSize = 15;
        if (bounds.Width < minimumSize)
            bounds.Width = minimumSize;
        if (bounds.Height < minimumSize)
            bounds.Height = minimumSize;
    }
}
