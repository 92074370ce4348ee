/*
 * Draws value-axis labels for two chart layouts: along a horizontal axis line and around the rim
 * of a radial plot. PlaceAxisLabels draws the axis line, positions the axis's state rectangle,
 * then maps each tick value linearly onto the plot width and draws its label and branch marks
 * before DrawTree and TextPainter.DrawLayout run. PlaceRadialLabels spreads one label per item
 * evenly around a circle, starting at the top and moving clockwise, and shifts each box by its
 * measured size so it sits outside the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    internal static void PlaceAxisLabels(RenderContext3 context, ValueAxis axis, bool crossesAtMax, float axisY, Rectangle plotArea, ChartSeries2 series)
    {
        if (MathUtil.avmu(plotArea))
        {
            return;
        }
        PenFactory.amif(context, plotArea.X, axisY, plotArea.Right, axisY, axis.pcz());
        ItemState2 state = axis.pcs();
        float labelTop = 0f;
        // The same spacing later pushes labels away from the plot edge or the axis line.
        float spacing = axis.pdc().rdl();
        // The pcj value 1 places labels under the plot, 2 above it, 3 beside the axis line (above
        // when crossesAtMax is set), and 0 draws no label text. The state rectangle is set just
        // beyond the label row, on the far side from the plot.
        if (axis.pcj == 1)
        {
            labelTop = plotArea.Bottom + spacing;
            state.fgi().arsm.Y = (int)(labelTop + axis.pcd);
        }
        else if (axis.pcj == 2)
        {
            labelTop = plotArea.Y - spacing - axis.pcd;
            state.fgi().arsm.Y = (int)labelTop - state.fgi().arsm.Height;
        }
        else if (axis.pcj == 3)
        {
            if (crossesAtMax)
            {
                labelTop = axisY - spacing - axis.pcd;
                state.fgi().arsm.Y = (int)labelTop - state.fgi().arsm.Height;
            }
            else
            {
                labelTop = axisY + spacing;
                state.fgi().arsm.Y = (int)(labelTop + axis.pcd);
            }
        }
        // The state rectangle is right-aligned to the plot's right edge.
        state.fgi().arsm.X = plotArea.Right - state.fgi().arsm.Width;

        TextStyle2 style = axis.pdc();
        DataPoint2 firstPoint = series.axuv().ahyk(0);
        string linkedFormat = firstPoint != null ? firstPoint.__n4fc82b26aecb47d2868c4efb() : null;
        bool linkedFlag = firstPoint != null && firstPoint.__n6b51d431df5d7f141cbececc();
        bool useLinkedFormat = false;
        // Linked number formats are used only when the style asks for them and the series has a
        // first point to take them from.
        if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
        {
            useLinkedFormat = true;
        }

        ArrayList values = axis.pci;
        bool logarithmic = axis.__ne7f6c011776e8db7cd330b54();
        // On a logarithmic axis, max, min and the major unit are all converted with MathUtil.avmt,
        // so they match the raw tick values used in the position formula.
        double max = logarithmic ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double min = logarithmic ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = logarithmic ? MathUtil.avmt(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        bool reversed = axis.__n2c624232cdd221771294dfbb();

        for (int step = 0; step < values.Count; step++)
        {
            // Walking backwards when the axis is reversed keeps labels in drawing order.
            int index = reversed ? values.Count - 1 - step : step;
            double value = (double)values[index];
            double shown = logarithmic ? MathUtil.avmu(value) : value;
            // A value is skipped when its gap to a neighbour is not exactly the major unit. Index
            // 0 or 1 is compared with the next value, and later indexes with the previous one.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathUtil.avmv(value, (double)values[index - 1])) != majorUnit)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count)
            {
                if (Math.Abs(MathUtil.avmv(value, (double)values[index + 1])) != majorUnit)
                {
                    continue;
                }
            }

            // Linear mapping, for example min 0, max 100, value 25, X 50, width 400 gives 150, or
            // 350 when reversed.
            float position = reversed
                ? (float)(plotArea.X + (max - value) / (max - min) * plotArea.Width)
                : (float)(plotArea.X + (value - min) / (max - min) * plotArea.Width);

            if (axis.pcj != 0)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (!logarithmic)
                {
                    // Non-log values are scaled by ten raised to the integer part of a value read
                    // from the axis state.
                    shown = shown * Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
                }
                if (useLinkedFormat)
                {
                    text = TableCellPainter.FormatValue(shown, linkedFormat, linkedFlag);
                    color = TableCellPainter.ParseColorValue(shown, linkedFormat, color);
                }
                else
                {
                    text = FormatAxisValue(axis, shown);
                    color = TableCellPainter.ParseColorValue(shown, style.__nd4735e3a265e16eee03f5971(), color);
                }
                // The label box has width pcc and height pcd and is centred horizontally on the
                // tick position.
                RectangleF bounds = new RectangleF(position - axis.pcc / 2f, labelTop, axis.pcc, axis.pcd);
                DrawLabel(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
            }
            // Branch marks are drawn for every tick that is not skipped, even when pcj is 0 and no
            // text is drawn.
            DrawLeftBranch(context, axis, crossesAtMax, position, axisY, plotArea);
        }

        DrawTree(context, axis, crossesAtMax, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
        TextPainter.DrawLayout(axis.pcx(), state);
    }

    internal static void PlaceRadialLabels(RenderContext3 context, ChartBuilder seriesCollection, ValueAxis axis, Rectangle plotArea)
    {
        if (MathUtil.avmu(plotArea))
        {
            return;
        }
        bool visible = axis.__n6f4b6612125fb3a0daecd279() != ChartKind.Series;
        if (!visible)
        {
            return;
        }
        ChartModel2 chart = axis.pcx();
        TextStyle2 style = axis.pdc();
        seriesCollection.atjd(0);
        ArrayList categories;
        // The category list and matching call come from one of two branches, chosen by whether
        // axis.pcy() is zero.
        if (axis.pcy() != 0)
        {
            categories = chart.cxl().atje();
            chart.cxl().atjh();
        }
        else
        {
            categories = chart.cxl().atjc();
            chart.cxl().atjg();
        }

        float spacing = axis.pdc().rdl();
        int count = ChartLayoutHelper.MaxItemCount((IList)seriesCollection.atjk());
        // For example, count 4 gives steps of 90 degrees. Because angle starts one step past 90
        // degrees and is reduced before use, labels fall at 90, 0, -90 and -180 degrees.
        double step = 6.283185307179586 / count;
        double centerX = plotArea.X + plotArea.Width / 2d;
        double centerY = plotArea.Y + plotArea.Height / 2d;
        double angle = 1.5707963267948966 + step;
        double radius = plotArea.Width / 2;

        for (int index = 0; index < count; index++)
        {
            angle -= step;
            string text = "";
            Color color = style.__n6b86b273ff34fce19d6b804e();
            SizeF maxSize = new SizeF(axis.pcc, axis.pcd);
            if (style.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
            {
                // Indexes past the category list fall back to an empty format and a false flag.
                // axis.pci must hold at least count values.
                string format = index < categories.Count ? ((ChartDataPoint2)categories[index]).__nd4735e3a265e16eee03f5971() : "";
                bool flag = index < categories.Count && ((ChartDataPoint2)categories[index]).__n6b86b273ff34fce19d6b804e();
                text = TableCellPainter.FormatValue(axis.pci[index], format, flag);
                color = TableCellPainter.ParseColorValue(axis.pci[index], format, color);
            }
            else
            {
                text = FormatAxisValue(axis, axis.pci[index]);
                color = TableCellPainter.ParseColorValue(axis.pci[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            Font font = style.__n5feceb66ffc86f38d952786c();
            int fontStyle = style.__nef2d127de37b942baad06145();
            Size size = TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), text, fontStyle, font, maxSize, TextAlignment.Center, TextAlignment.Center);
            // The offset is measured from the centre with y pointing up, and it is flipped when
            // converted to screen coordinates further down.
            double offsetX = (radius + spacing) * Math.Cos(angle);
            double offsetY = (radius + spacing) * Math.Sin(angle);
            double degrees = angle / 3.141592653589793 * 180d;

            // Horizontal shift by angle band: at -90 degrees the shift is -width/2, which centres
            // the box below the circle. At 90 degrees it is also centred. Near 180 degrees the
            // whole width is subtracted, so the box ends at the point.
            if (degrees >= -135d && degrees <= -45d)
            {
                offsetX = (float)(offsetX + (degrees + 45d) * size.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d)
            {
                offsetX = (float)(offsetX - (degrees + 315d) * size.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d)
            {
                offsetX = (float)(offsetX - (degrees - 45d) * size.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d)
            {
                offsetX -= size.Width;
            }

            // Vertical shift: at 0 and -180 degrees height/2 is added, centring the box on the
            // point. In the top band a full height is added, so the box sits above the circle.
            if (degrees >= -225d && degrees <= -135d)
            {
                offsetY = (float)(offsetY - (degrees + 135d) * size.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d)
            {
                offsetY = (float)(offsetY + (degrees + 45d) * size.Height / 90d);
            }
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
            {
                offsetY += size.Height;
            }

            offsetX = centerX + offsetX;
            // Subtracting converts the upward offset into screen y, where y grows downward.
            offsetY = centerY - offsetY;
            Rectangle bounds = new Rectangle((int)offsetX, (int)offsetY, size.Width, size.Height);
            DrawLabel(context, bounds, text, fontStyle, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }
}
