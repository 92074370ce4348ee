/*
 * Shrinks a chart's plot rectangle in place and records sizes on the shared layout, for two cases:
 * pie-family charts, and charts with labelled axes. For pie charts it chooses a size for the main
 * pie and the second plot, either a pie or a stacked bar. It then centres the bounds on the
 * combined width of both plots. For the other charts it measures every axis label, reserves a
 * margin for the widest and tallest one, and enforces a minimum size. Each path ends by returning
 * early, so at most one sizing scheme applies per call.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Takes bounds by ref and changes it in place, so callers must pass the rectangle they want
    /// resized; both chart data objects are inspected, and either one can switch on a branch.
    /// </summary>
    private static void ArrangeLayout(RenderContext context, LayoutContext layout, ChartData primary, ChartData secondary, ref Rectangle bounds)
    {
        TokenKind primaryKind = primary.__n8527a891e224136950ff32ca();
        TokenKind secondaryKind = secondary.__n8527a891e224136950ff32ca();

        // The pie path runs when either data object reports mvi(); it returns before the
        // axis-label code, so that code never runs for these charts.
        if (primary.mvi() || secondary.mvi())
        {
            // Default second-plot size and gap, both as percentages, kept unless a PieOfPie or
            // BarOfPie series supplies its own values.
            int plotSize = 75;
            int gapWidth = 100;
            // Both data objects are passed to ArrangeElement with the same bounds before any
            // sizing, so later arithmetic sees bounds after both calls.
            PieChartRenderer.ArrangeElement(layout, ref bounds, primary);
            PieChartRenderer.ArrangeElement(layout, ref bounds, secondary);

            // pie of pie: the second plot is a pie placed beside the first one
            if (primaryKind == TokenKind.PieOfPie || secondaryKind == TokenKind.PieOfPie)
            {
                if (primaryKind == TokenKind.PieOfPie)
                {
                    plotSize = primary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = primary.__n4523540f1504cd17100c4835();
                }
                // Checked after the primary, so when both series are PieOfPie the secondary's size
                // and gap win.
                if (secondaryKind == TokenKind.PieOfPie)
                {
                    plotSize = secondary.__ne29c9c180c6279b0b02abd6a();
                    gapWidth = secondary.__n4523540f1504cd17100c4835();
                }
                // The width is split into two main-pie halves of 100, two second-pie halves scaled
                // by plotSize, and the gap. Example: width 500, plotSize 75, gap 100 gives 50000 /
                // 450 = 111.
                int pieSize = 100 * bounds.Width / (200 + 2 * plotSize + gapWidth);
                // A second plot larger than the main pie is sized first and the main pie derived
                // from it, so the larger plot stays within half the height.
                if (plotSize > 100)
                {
                    // Example: plotSize 150 and pieSize 111 give 166; with height 300 this is
                    // capped to 150 on the next lines.
                    int secondPieSize = plotSize * pieSize / 100;
                    if (secondPieSize > bounds.Height / 2)
                    {
                        layout.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
                    }
                    else
                    {
                        layout.__n19581e27de7ced00ff1ce50b(secondPieSize);
                    }
                    // The main pie is scaled back by 100 / plotSize from the value read through
                    // ahbu(), keeping the two plots in the requested ratio.
                    layout.ahbt(layout.ahbu() * 100 / plotSize);
                    layout.ahbf((int)(layout.ahbs() * gapWidth / 100f));
                    // Leftover width after both plots and the gap; halving it as a negative
                    // inflate trims each side equally and centres the plots, with integer division
                    // dropping an odd pixel.
                    int widthLeft = bounds.Width - (2 * layout.ahbs() + layout.ahbv() + 2 * layout.ahbu());
                    int heightLeft = bounds.Height - 2 * layout.ahbu();
                    bounds.Inflate(-widthLeft / 2, -heightLeft / 2);
                    return;
                }
                // When the second pie is not larger, the main pie takes pieSize but never more
                // than half the height.
                if (pieSize > bounds.Height / 2)
                {
                    layout.ahbt(bounds.Height / 2);
                }
                else
                {
                    layout.ahbt(pieSize);
                }
                // Second pie and gap are derived from the main pie's value read through ahbs(),
                // truncated to whole pixels.
                layout.__n19581e27de7ced00ff1ce50b((int)(layout.ahbs() * plotSize / 100f));
                layout.ahbf((int)(layout.ahbs() * gapWidth / 100f));
                int pieWidthLeft = bounds.Width - (2 * layout.ahbs() + layout.ahbv() + 2 * layout.ahbu());
                int pieHeightLeft = bounds.Height - 2 * layout.ahbs();
                bounds.Inflate(-pieWidthLeft / 2, -pieHeightLeft / 2);
                return;
            }

            // Pie charts of neither combined kind skip the second-plot sizing and only go through
            // MathHelper.ayif.
            if (primaryKind != TokenKind.BarOfPie && secondaryKind != TokenKind.BarOfPie)
            {
                MathHelper.ayif(ref bounds);
                return;
            }

            // bar of pie: the second plot is a stacked bar
            if (primaryKind == TokenKind.BarOfPie)
            {
                plotSize = primary.__ne29c9c180c6279b0b02abd6a();
                // The bar path halves the series gap value, unlike the pie-of-pie path.
                gapWidth = primary.__n4523540f1504cd17100c4835() / 2;
            }
            if (secondaryKind == TokenKind.BarOfPie)
            {
                plotSize = secondary.__ne29c9c180c6279b0b02abd6a();
                gapWidth = secondary.__n4523540f1504cd17100c4835() / 2;
            }
            // Only one plotSize term is counted, not two as for a second pie. Example: width 500,
            // plotSize 75, halved gap 50 gives 50000 / 325 = 153.
            int barPieSize = 100 * bounds.Width / (200 + plotSize + gapWidth);
            if (plotSize > 100)
            {
                int barSize = plotSize * barPieSize / 100;
                if (barSize > bounds.Height / 2)
                {
                    layout.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
                }
                else
                {
                    layout.__n19581e27de7ced00ff1ce50b(barSize);
                }
                layout.ahbt(layout.ahbu() * 100 / plotSize);
                layout.ahbf((int)(layout.ahbs() * gapWidth / 100f));
                int barWidthLeft = bounds.Width - (2 * layout.ahbs() + layout.ahbv() + 2 * layout.ahbu());
                int barHeightLeft = bounds.Height - 2 * layout.ahbu();
                bounds.Inflate(-barWidthLeft / 2, -barHeightLeft / 2);
                return;
            }
            if (barPieSize > bounds.Height / 2)
            {
                layout.ahbt(bounds.Height / 2);
            }
            else
            {
                layout.ahbt(barPieSize);
            }
            layout.__n19581e27de7ced00ff1ce50b((int)(layout.ahbs() * plotSize / 100f));
            layout.ahbf((int)(layout.ahbs() * gapWidth / 100f));
            // The leftover width here subtracts the ahbu() value once, where the other branches
            // subtract it twice.
            int restWidth = bounds.Width - (2 * layout.ahbs() + layout.ahbv() + layout.ahbu());
            int restHeight = bounds.Height - 2 * layout.ahbs();
            bounds.Inflate(-restWidth / 2, -restHeight / 2);
            return;
        }

        // Reached only for non-pie charts; with neither data object reporting mvk() the bounds
        // stay exactly as passed in.
        if (!primary.mvk() && !secondary.mvk())
        {
            return;
        }

        // Each label is measured against a box 30 percent as wide as the first layout value and as
        // tall as the second.
        SizeF available = new SizeF(layout.__nd4735e3a265e16eee03f5971() * 0.3f, (float)layout.__nc6f3ac57944a531490cd3990());
        bool primaryLabels = layout.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != AlignmentMode5.None;
        bool secondaryLabels = layout.ahbd().__n6f4b6612125fb3a0daecd279() != AlignmentMode5.None;

        // Only this branch shrinks the bounds for labels; the else branch just stores the
        // measuring box on the axes.
        if (layout.ahbi().__n4fc82b26aecb47d2868c4efb())
        {
            // A fixed 13-pixel margin is taken from every side before label space is reserved.
            bounds.Inflate(-13, -13);
            // These maxima are shared by both axes, so the reserved space fits the largest label
            // of either axis.
            int labelWidth = 0;
            int labelHeight = 0;
            int primaryTitleHeight = 0;
            int secondaryTitleHeight = 0;

            // space for the labels of the first axis
            if (primary.mvk() && primaryLabels)
            {
                Size titleSize = TextMeasurer.MeasureText(context, RecordTableEnumerator.b("", 3), layout.__n4a44dc15364204a80fe80e90().oyx().__n5feceb66ffc86f38d952786c());
                // The measured width of the title text is halved and passed on before the title
                // height is read back.
                layout.__n4a44dc15364204a80fe80e90().oyx().__n6b86b273ff34fce19d6b804e(titleSize.Width / 2);
                primaryTitleHeight = layout.__n4a44dc15364204a80fe80e90().oyx().hly();
                // Every label is measured after rotation by the axis angle, so tilted labels
                // reserve their rotated extent.
                for (int index = 0; index < layout.__n4a44dc15364204a80fe80e90().oxx.Count; index++)
                {
                    string text = layout.__n4a44dc15364204a80fe80e90().oxx[index].ToString();
                    Font font = layout.__n4a44dc15364204a80fe80e90().oyx().__n5feceb66ffc86f38d952786c();
                    int angle = layout.__n4a44dc15364204a80fe80e90().oyx().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.MeasureRotatedText(layout.__n5feceb66ffc86f38d952786c(), text, angle, font, available, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > labelWidth)
                    {
                        labelWidth = size.Width;
                    }
                    if (size.Height > labelHeight)
                    {
                        labelHeight = size.Height;
                    }
                }
                // The measuring box is stored on the axis, presumably for later label layout.
                layout.__n4a44dc15364204a80fe80e90().oxr = available.Width;
                layout.__n4a44dc15364204a80fe80e90().oxs = available.Height;
            }

            // space for the labels of the second axis
            if (secondary.mvk() && secondaryLabels)
            {
                Size titleSize = TextMeasurer.MeasureText(context, RecordTableEnumerator.b("", 3), layout.ahbd().oyx().__n5feceb66ffc86f38d952786c());
                layout.ahbd().oyx().__n6b86b273ff34fce19d6b804e(titleSize.Width / 2);
                secondaryTitleHeight = layout.ahbd().oyx().hly();
                for (int index = 0; index < layout.ahbd().oxx.Count; index++)
                {
                    string text = layout.ahbd().oxx[index].ToString();
                    Font font = layout.ahbd().oyx().__n5feceb66ffc86f38d952786c();
                    int angle = layout.ahbd().oyx().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.MeasureRotatedText(layout.__n5feceb66ffc86f38d952786c(), text, angle, font, available, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > labelWidth)
                    {
                        labelWidth = size.Width;
                    }
                    if (size.Height > labelHeight)
                    {
                        labelHeight = size.Height;
                    }
                }
                layout.ahbd().oxr = available.Width;
                layout.ahbd().oxs = available.Height;
            }

            // Title height is added only when some label was measured; the taller of the two axis
            // titles is used.
            if (labelHeight > 0)
            {
                if (primaryTitleHeight < secondaryTitleHeight)
                {
                    primaryTitleHeight = secondaryTitleHeight;
                }
                labelHeight += primaryTitleHeight;
            }
            // Inflate applies to each side, so the bounds lose twice the label width and twice the
            // label height overall.
            bounds.Inflate(-labelWidth, -labelHeight);
        }
        else
        {
            if (primary.mvk() && primaryLabels)
            {
                layout.__n4a44dc15364204a80fe80e90().oxr = available.Width;
                layout.__n4a44dc15364204a80fe80e90().oxs = available.Height;
            }
            if (secondary.mvk() && secondaryLabels)
            {
                layout.ahbd().oxr = available.Width;
                layout.ahbd().oxs = available.Height;
            }
        }

        MathHelper.ayif(ref bounds);
        // After shrinking, width and height are raised to at least 15 pixels each, so large
        // margins cannot leave an empty or negative plot area.
        int minimumSize = 15;
        if (bounds.Width < minimumSize)
        {
            bounds.Width = minimumSize;
        }
        if (bounds.Height < minimumSize)
        {
            bounds.Height = minimumSize;
        }
    }
}
