/*
 * Draws a chart's vertical value axis: the axis line from the plot origin up by the plot-area
 * height, then a label and major tick at each kept value in axis.ahxb, then minor ticks along the
 * full axis. DrawValueAxis works out one side for labels and ticks by comparing origin.X with
 * aghe().agek(), and both tick methods repeat that comparison. Tick drawing goes through
 * axis.ahxs() and only happens when its tcy() check passes.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout
{
    internal static void DrawValueAxis(RenderContext3 context, AxisScale2 axis)
    {
        // Nothing at all is drawn, not even the axis line, when this check on the chart holds.
        if (axis.ahxq().aggz().atii())
            return;

        ChartModel chart = axis.ahxq();
        ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        ChartLayout4 plotArea = chart.aghe();
        PointF origin = GeometryHelper2.avie(chart);
        axis.ahxs().__n5feceb66ffc86f38d952786c(origin.X, origin.Y, origin.X, origin.Y - plotArea.agen());
        TextStyle3 labelStyle = axis.ahxw();
        // Number format, source link and colour rules are all taken from the first point of the
        // first series only; with no point, the label style's own format is used.
        ChartSeries2 firstSeries = chart.aggy().avlr(0);
        DataPoint firstPoint = firstSeries.avkj().aeoa(0);
        string numberFormat = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : null;
        bool sourceLinked = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
        bool useSourceFormat = false;
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
            useSourceFormat = true;

        float labelX = 0f;
        TextAlignment alignment = TextAlignment.Right;
        float tickLength = pac(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);
        // Labels go on the same side the ticks point to. Right of plot: left-aligned starting past
        // the tick. Otherwise right-aligned, ending before it; for example origin.X 50, width ahwv
        // 40 and tick 5 give labelX 5.
        if (origin.X > chart.aghe().agek())
        {
            alignment = TextAlignment.Left;
            labelX = origin.X;
            labelX += tickLength;
        }
        else
        {
            labelX = origin.X - axis.ahwv;
            labelX -= tickLength;
        }

        ArrayList values = axis.ahxb;
        // When this axis flag is set, the bounds and major unit go through ahxp, and each label
        // value goes through ahxl.
        double maximum = axis.__ne7f6c011776e8db7cd330b54()
            ? axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54()
            ? axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = axis.__ne7f6c011776e8db7cd330b54()
            ? axis.ahxp(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        for (int index = 0; index < axis.ahxb.Count; index++)
        {
            double value = (double)axis.ahxb[index];
            double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxl(value) : value;

            // A value is kept only if the absolute rcf result against a neighbour exactly equals
            // majorUnit. Index 0 and 1 are checked against the next value, later ones against the
            // previous value, and a single value is always kept. Because the test is exact
            // equality, rounding noise drops a label and its major tick.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathHelper3.rcf(value, (double)values[index + 1])) != majorUnit)
                    continue;
            }
            else if (Math.Abs(MathHelper3.rcf(value, (double)values[index - 1])) != majorUnit)
            {
                continue;
            }

            // The y offset is proportional within [minimum, maximum]; for example min 0, max 100,
            // height 200 and value 25 give 50. With the flag set, that offset is measured down
            // from the axis top, otherwise up from origin.Y.
            float labelY = (float)((value - minimum) / (maximum - minimum) * chart.aghe().agen());
            if (axis.__n2c624232cdd221771294dfbb())
                labelY = origin.Y - plotArea.agen() + labelY;
            else
                labelY = origin.Y - labelY;

            // With ChartKind.None no text is drawn, but the major tick still is.
            if (axis.__n6f4b6612125fb3a0daecd279() != ChartKind.None)
            {
                if (AxisLabelLayout.IsPercentStacked(chartType))
                {
                    // For percent-stacked charts, values above 1.1 are read as whole percents and
                    // divided by 100. Clearing numberFormat also affects every later label in this
                    // loop.
                    if (maximum > 1.1)
                        labelValue /= 100d;
                    numberFormat = "";
                }

                string text;
                if (!axis.__ne7f6c011776e8db7cd330b54())
                    labelValue = labelValue * Math.Pow(10d, (int)axis.ahxl().__n6b86b273ff34fce19d6b804e());
                Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
                if (useSourceFormat)
                {
                    text = TextLayoutHelper.FormatValue(labelValue, numberFormat, sourceLinked);
                    color = TextLayoutHelper.ResolveColor(labelValue, numberFormat, color);
                }
                else
                {
                    text = pad(axis, labelValue);
                    color = TextLayoutHelper.ResolveColor(labelValue, labelStyle.__nd4735e3a265e16eee03f5971(), color);
                }

                // The box has width ahwv and height ahww, and is centred vertically on labelY.
                RectangleF bounds = new RectangleF(labelX, labelY - axis.ahww / 2f, axis.ahwv, axis.ahww);
                DrawText(context, Rectangle.Round(bounds), text, labelStyle.__nef2d127de37b942baad06145(),
                    labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }

            DrawMajorTick(context, axis, origin.X, labelY);
        }

        DrawMinorTicks(context, axis, origin.X, origin.Y - plotArea.agen(), origin.Y);
    }

    private static void DrawMajorTick(RenderContext3 context, AxisScale2 axis, float x, float y)
    {
        // Tick placement follows the kind: Cross draws both sides, Inside points into the plot and
        // Outside points away. "Into the plot" means leftward when x lies right of aghe().agek(),
        // rightward otherwise.
        if (axis.__n3fdba35f04dc8c462986c992() == FillKind3.None)
            return;
        if (!axis.ahxs().tcy())
            return;

        ChartModel chart = axis.ahxq();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.__n3fdba35f04dc8c462986c992())
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (x > chart.aghe().agek())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (x > chart.aghe().agek())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // This is the same length used to offset the labels, so text clears the tick.
        float length = pac(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);
        if (drawRight)
            axis.ahxs().__n5feceb66ffc86f38d952786c(x, y, x + length, y);
        if (drawLeft)
            axis.ahxs().__n5feceb66ffc86f38d952786c(x - length, y, x, y);
    }

    private static void DrawMinorTicks(RenderContext3 context, AxisScale2 axis, float x, float top, float bottom)
    {
        if (axis.__n4523540f1504cd17100c4835() == FillKind3.None)
            return;
        if (!axis.ahxs().tcy())
            return;

        ChartModel chart = axis.ahxq();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.__n4523540f1504cd17100c4835())
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (x > chart.aghe().agek())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (x > chart.aghe().agek())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // The pixel step is the minor unit over the raw axis span times the pixel span; for
        // example 5 / (100 − 0) × 200 gives 10.
        float step = (float)(axis.__n4ec9599fc203d176a301536c()
            / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4())
            * (bottom - top));
        float start;
        // With the flag set, ticks start at the top and move down. Otherwise they start at the
        // bottom and the step is negated so they move up.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float position = start;
        float length = pad(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);
        // The do-while draws at least one tick at the start. It stops when the step is zero or the
        // position leaves [top, bottom].
        do
        {
            if (drawRight)
                axis.ahxs().__n5feceb66ffc86f38d952786c(x, position, x + length, position);
            if (drawLeft)
                axis.ahxs().__n5feceb66ffc86f38d952786c(x - length, position, x, position);
            position += step;
        }
        while (step != 0f && top <= position && position <= bottom);
    }
}
