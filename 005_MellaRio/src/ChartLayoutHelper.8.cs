/*
 * Sizes and places the chart's plot rectangle and sets chart size values before the chart is
 * drawn, working in place on the caller's plotArea through a ref parameter. Pie-style series take
 * a first path: for PieOfPie or BarOfPie, two percentages read from the series split the width
 * between a main and a secondary shape, and the rectangle is shrunk around them. Other series
 * return unchanged unless mvz() holds for one of them. In that case both axes get a cell size, and
 * the area may also lose margins sized from the widest and tallest axis labels. The result then
 * goes through MathHelper2.ayix and is held to at least 15 pixels per side.
 */
using System.Drawing;

internal partial class ChartLayoutHelper
{
    private static void ArrangeChartItems(RenderContext context, ChartModel2 chart, DataSeries primarySeries, DataSeries secondarySeries, ref Rectangle plotArea)
    {
        TokenKind primaryKind = primarySeries.__n8527a891e224136950ff32ca();
        TokenKind secondaryKind = secondarySeries.__n8527a891e224136950ff32ca();

        // Both series are passed to PieChartRenderer2.ayja before the kind checks, so plotArea is
        // already adjusted when the split is computed.
        if (primarySeries.mvx() || secondarySeries.mvx())
        {
            // Defaults of 75 and 100 only apply if neither kind test below picks up series values;
            // when both series match, the secondary series wins because it is read last.
            int first = 75;
            int second = 100;
            PieChartRenderer2.ayja(chart, ref plotArea, primarySeries);
            PieChartRenderer2.ayja(chart, ref plotArea, secondarySeries);

            if (primaryKind == TokenKind.PieOfPie || secondaryKind == TokenKind.PieOfPie)
            {
                if (primaryKind == TokenKind.PieOfPie)
                {
                    first = primarySeries.__ne29c9c180c6279b0b02abd6a();
                    second = primarySeries.__n4523540f1504cd17100c4835();
                }
                if (secondaryKind == TokenKind.PieOfPie)
                {
                    first = secondarySeries.__ne29c9c180c6279b0b02abd6a();
                    second = secondarySeries.__n4523540f1504cd17100c4835();
                }

                // Width is divided into units of 200 + 2·first + second percent. For example,
                // Width 500 with first 75 and second 100 gives 50000 / 450 = 111.
                int step = 100 * plotArea.Width / (200 + 2 * first + second);
                // A first value above 100 means the secondary shape is the larger one, so it is
                // sized from step and the main size is derived from it.
                if (first > 100)
                {
                    // With Width 600, first 150 and second 100, step is 100 and this is 150; a
                    // Height of 200 caps it at 100.
                    int secondarySize = first * step / 100;
                    if (secondarySize > plotArea.Height / 2)
                    {
                        chart.__n19581e27de7ced00ff1ce50b(plotArea.Height / 2);
                    }
                    else
                    {
                        chart.__n19581e27de7ced00ff1ce50b(secondarySize);
                    }

                    // Dividing by first percent turns the secondary size back into the main size.
                    // For example, 100 · 100 / 150 = 66.
                    chart.ahcj(chart.ahck() * 100 / first);
                    chart.ahbv((int)(chart.ahci() * second / 100f));
                    // dx and dy are the space left over once the shapes are laid out. Inflate with
                    // the negative half removes about dx from the width, taking half from each
                    // side, so the content stays centred. An odd dx leaves one extra pixel.
                    int dx = plotArea.Width - (2 * chart.ahci() + chart.ahcl() + 2 * chart.ahck());
                    int dy = plotArea.Height - 2 * chart.ahck();
                    plotArea.Inflate(-dx / 2, -dy / 2);
                }
                else
                {
                    // Here the main size comes from step, capped at half the height so the shape
                    // fits vertically.
                    if (step > plotArea.Height / 2)
                    {
                        chart.ahcj(plotArea.Height / 2);
                    }
                    else
                    {
                        chart.ahcj(step);
                    }

                    chart.__n19581e27de7ced00ff1ce50b((int)(chart.ahci() * first / 100f));
                    chart.ahbv((int)(chart.ahci() * second / 100f));
                    int dx = plotArea.Width - (2 * chart.ahci() + chart.ahcl() + 2 * chart.ahck());
                    int dy = plotArea.Height - 2 * chart.ahci();
                    plotArea.Inflate(-dx / 2, -dy / 2);
                }
                return;
            }

            // BarOfPie halves second and counts first only once in the divisor, so the units are
            // 200 + first + second/2.
            if (primaryKind == TokenKind.BarOfPie || secondaryKind == TokenKind.BarOfPie)
            {
                if (primaryKind == TokenKind.BarOfPie)
                {
                    first = primarySeries.__ne29c9c180c6279b0b02abd6a();
                    second = primarySeries.__n4523540f1504cd17100c4835() / 2;
                }
                if (secondaryKind == TokenKind.BarOfPie)
                {
                    first = secondarySeries.__ne29c9c180c6279b0b02abd6a();
                    second = secondarySeries.__n4523540f1504cd17100c4835() / 2;
                }

                int step = 100 * plotArea.Width / (200 + first + second);
                if (first > 100)
                {
                    int secondarySize = first * step / 100;
                    if (secondarySize > plotArea.Height / 2)
                    {
                        chart.__n19581e27de7ced00ff1ce50b(plotArea.Height / 2);
                    }
                    else
                    {
                        chart.__n19581e27de7ced00ff1ce50b(secondarySize);
                    }

                    chart.ahcj(chart.ahck() * 100 / first);
                    chart.ahbv((int)(chart.ahci() * second / 100f));
                    int dx = plotArea.Width - (2 * chart.ahci() + chart.ahcl() + 2 * chart.ahck());
                    int dy = plotArea.Height - 2 * chart.ahck();
                    plotArea.Inflate(-dx / 2, -dy / 2);
                }
                else
                {
                    if (step > plotArea.Height / 2)
                    {
                        chart.ahcj(plotArea.Height / 2);
                    }
                    else
                    {
                        chart.ahcj(step);
                    }

                    chart.__n19581e27de7ced00ff1ce50b((int)(chart.ahci() * first / 100f));
                    chart.ahbv((int)(chart.ahci() * second / 100f));
                    int dx = plotArea.Width - (2 * chart.ahci() + chart.ahcl() + chart.ahck());
                    int dy = plotArea.Height - 2 * chart.ahci();
                    plotArea.Inflate(-dx / 2, -dy / 2);
                }
                return;
            }

            // Any other pie-style kind skips the split and only goes through ayix.
            MathHelper2.ayix(ref plotArea);
            return;
        }

        // Neither series qualifies here, so plotArea is returned untouched.
        if (!primarySeries.mvz() && !secondarySeries.mvz())
        {
            return;
        }

        // The cell width is 30% of one chart value and the height is another chart value taken as
        // is. Label text is measured inside this box.
        SizeF cellSize = new SizeF(chart.__nd4735e3a265e16eee03f5971() * 0.3f, (float)chart.__nc6f3ac57944a531490cd3990());
        // Auto is true for any layout mode other than Manual. Only auto axes are measured and get
        // the cell size stored.
        bool primaryAuto = chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != LayoutMode2.Manual;
        bool secondaryAuto = chart.ahbt().__n6f4b6612125fb3a0daecd279() != LayoutMode2.Manual;

        if (chart.ahby().__n4fc82b26aecb47d2868c4efb())
        {
            // A fixed 13-pixel margin is taken from every side, so width and height each lose 26
            // before the labels are measured.
            plotArea.Inflate(-13, -13);
            int maxWidth = 0;
            int maxHeight = 0;
            int primaryLabelHeight = 0;
            int secondaryLabelHeight = 0;

            if (primarySeries.mvz() && primaryAuto)
            {
                // The text is measured in the axis font, and half its width is stored back on the
                // axis label settings.
                Size padding = TextMeasurer.msd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), chart.__n4a44dc15364204a80fe80e90().ozm().__n5feceb66ffc86f38d952786c());
                chart.__n4a44dc15364204a80fe80e90().ozm().__n6b86b273ff34fce19d6b804e(padding.Width / 2);
                primaryLabelHeight = chart.__n4a44dc15364204a80fe80e90().ozm().hmn();
                // The tallest and widest label across both axes is tracked in maxWidth and
                // maxHeight. Both stay 0 when no auto axis has items.
                for (int index = 0; index < chart.__n4a44dc15364204a80fe80e90().oym.Count; index++)
                {
                    string text = chart.__n4a44dc15364204a80fe80e90().oym[index].ToString();
                    Font font = chart.__n4a44dc15364204a80fe80e90().ozm().__n5feceb66ffc86f38d952786c();
                    int rotation = chart.__n4a44dc15364204a80fe80e90().ozm().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.msb(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, cellSize, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                    {
                        maxWidth = size.Width;
                    }
                    if (size.Height > maxHeight)
                    {
                        maxHeight = size.Height;
                    }
                }
                // The cell size is stored only after measuring, so the labels above are measured
                // against the box, not against stored values.
                chart.__n4a44dc15364204a80fe80e90().oyg = cellSize.Width;
                chart.__n4a44dc15364204a80fe80e90().oyh = cellSize.Height;
            }

            if (secondarySeries.mvz() && secondaryAuto)
            {
                Size padding = TextMeasurer.msd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), chart.ahbt().ozm().__n5feceb66ffc86f38d952786c());
                chart.ahbt().ozm().__n6b86b273ff34fce19d6b804e(padding.Width / 2);
                secondaryLabelHeight = chart.ahbt().ozm().hmn();
                for (int index = 0; index < chart.ahbt().oym.Count; index++)
                {
                    string text = chart.ahbt().oym[index].ToString();
                    Font font = chart.ahbt().ozm().__n5feceb66ffc86f38d952786c();
                    int rotation = chart.ahbt().ozm().__nef2d127de37b942baad06145();
                    Size size = TextMeasurer.msb(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, cellSize, TextAlignment.Center, TextAlignment.Center);
                    if (size.Width > maxWidth)
                    {
                        maxWidth = size.Width;
                    }
                    if (size.Height > maxHeight)
                    {
                        maxHeight = size.Height;
                    }
                }
                chart.ahbt().oyg = cellSize.Width;
                chart.ahbt().oyh = cellSize.Height;
            }

            // A label height is added only when some label was measured, and the larger of the two
            // axes' values is used.
            if (maxHeight > 0)
            {
                if (primaryLabelHeight < secondaryLabelHeight)
                {
                    primaryLabelHeight = secondaryLabelHeight;
                }
                maxHeight += primaryLabelHeight;
            }
            // Inflate works on each side, so the width shrinks by 2·maxWidth and the height by
            // 2·maxHeight.
            plotArea.Inflate(-maxWidth, -maxHeight);
        }
        else
        {
            // Without the margin pass, auto axes still receive the cell size so later code has it.
            if (primarySeries.mvz() && primaryAuto)
            {
                chart.__n4a44dc15364204a80fe80e90().oyg = cellSize.Width;
                chart.__n4a44dc15364204a80fe80e90().oyh = cellSize.Height;
            }
            if (secondarySeries.mvz() && secondaryAuto)
            {
                chart.ahbt().oyg = cellSize.Width;
                chart.ahbt().oyh = cellSize.Height;
            }
        }

        MathHelper2.ayix(ref plotArea);
        // The clamp sets only Width and Height, so a small rectangle grows right and down from its
        // current corner.
        int minimumSize = 15;
        if (plotArea.Width < minimumSize)
        {
            plotArea.Width = minimumSize;
        }
        if (plotArea.Height < minimumSize)
        {
            plotArea.Height = minimumSize;
        }
    }
}
