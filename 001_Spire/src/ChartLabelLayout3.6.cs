/*
 * Draws a vertical value axis. DrawRows strokes the axis line along the plot area, places each
 * value's label to one side and draws major ticks through DrawAxisLine. It then walks the range in
 * minor steps and calls DrawNode for each minor tick that does not fall on a major boundary.
 * Positions come from converting values to unit counts with CalculateDateDifference and
 * AddDateUnits and scaling them by a per-unit height derived from the plot area. Labels may take
 * their format and colour from custom data points that the axis selects from the chart model.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Draws one minor tick at height y. Cross draws both halves. For Inside and Outside, the side
    /// swaps when mirrored differs from the label axis's pcl. Any other tick mark kind leaves both
    /// flags false, so nothing is drawn.
    /// </summary>
    private static void DrawNode(RenderContext3 context, ValueAxis axis, bool mirrored, float axisX, float y, Rectangle plotArea)
    {
        float tickLength;
        ValueAxis labelAxis = ResolveLabelStyle(axis);
        bool drawInside = false;
        bool drawOutside = false;
        FillKind3 tickMark = axis.__n4523540f1504cd17100c4835();
        switch (tickMark)
        {
            case FillKind3.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case FillKind3.Inside:
                {
                    bool flipped = mirrored != labelAxis.pcl;
                    drawInside = !flipped;
                    drawOutside = flipped;
                }
                break;
            case FillKind3.Outside:
                {
                    bool flipped = mirrored != labelAxis.pcl;
                    drawInside = flipped;
                    drawOutside = !flipped;
                }
                break;
        }

        // The tick length is derived from the label font size. The inside half extends right of
        // axisX and the outside half extends left of it.
        tickLength = MeasureTickLength(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        if (drawInside)
            PenFactory.amif(context, axisX, y, axisX + tickLength, y, axis.pcz());
        if (drawOutside)
            PenFactory.amif(context, axisX - tickLength, y, axisX, y, axis.pcz());
    }

    private static void DrawRows(RenderContext3 context, ValueAxis axis, bool mirrored, float axisX, Rectangle plotArea)
    {
        ArrayList values = axis.pci;
        ChartModel2 model = axis.pcx();
        PenFactory.amif(context, axisX, plotArea.Y, axisX, plotArea.Bottom, axis.pcz());
        float labelX = 0f;
        float tickLength = axis.pdc().rdl();
        TextAlignment alignment = TextAlignment.Right;

        // pcj selects label placement: 1 puts a right-aligned box left of the plot area, 2 puts a
        // left-aligned box right of it, and 3 puts it beside the axis line on the side chosen by
        // mirrored. With 0, labelX stays 0 and label drawing below is skipped.
        if (axis.pcj == 1)
        {
            labelX = plotArea.X - axis.pcc - tickLength;
        }
        else if (axis.pcj == 2)
        {
            labelX = plotArea.Right + tickLength;
            alignment = TextAlignment.Left;
        }
        else if (axis.pcj == 3)
        {
            if (mirrored)
            {
                labelX = axisX + tickLength;
                alignment = TextAlignment.Left;
            }
            else
            {
                labelX = axisX - tickLength - axis.pcc;
            }
        }

        TextStyle2 labelStyle = axis.pdc();
        ArrayList customPoints;
        ArrayList[] levels;
        bool useCustom;
        // axis.pcy() picks which of the model's two sets of custom points, levels and custom flag
        // applies to this axis.
        if (axis.pcy() != 0)
        {
            customPoints = model.cxl().atje();
            levels = model.cxl().atjh();
            useCustom = model.cxl().atiy;
        }
        else
        {
            customPoints = model.cxl().atjc();
            levels = model.cxl().atjg();
            useCustom = model.cxl().atix;
        }

        // Custom labels count as present if the style flag is set or levels exist, but in either
        // case only when at least one custom point exists.
        bool hasCustomLabels = false;
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && customPoints.Count > 0)
            hasCustomLabels = true;
        if (levels != null && levels.Length > 0 && customPoints.Count > 0)
            hasCustomLabels = true;

        int tickCount;
        int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        PairedIndex baseUnit = axis.__n4523540f1504cd17100c4835();
        // In this branch the unit count gets one extra unit. Otherwise a zero range is raised to
        // 1, so the division below never divides by zero.
        if (model.cxf().__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            tickCount = CalculateDateDifference(baseUnit, maxValue, minValue, axis.pcx().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            tickCount = CalculateDateDifference(baseUnit, maxValue, minValue, axis.pcx().__n9f14025af0065b30e47e23eb());
            if (tickCount == 0)
                tickCount = 1;
        }

        // This is the pixels per unit. For example, a 300-pixel plot with tickCount 6 gives 50, so
        // a value 2 units above minValue lies 100 pixels from the starting edge.
        double unitHeight = (double)plotArea.Height / (double)tickCount;
        float step = 0f;
        float labelTop = 0f;
        float tickPosition;
        // This flag decides whether values run downward from the top edge or upward from the
        // bottom edge. Labels, major ticks and minor ticks all follow that same direction.
        if (axis.__n2c624232cdd221771294dfbb())
            tickPosition = plotArea.Y;
        else
            tickPosition = plotArea.Y + plotArea.Height;

        for (int index = 0; index < values.Count; index++)
        {
            int value = int.Parse(axis.pci[index].ToString());
            int units = CalculateDateDifference(baseUnit, value, minValue, axis.pcx().__n9f14025af0065b30e47e23eb());
            float offset = (float)(unitHeight * units);
            // step is the pixel height of one major interval starting at this value. tickPosition
            // advances by it before any drawing, so the first major tick sits one interval from
            // the starting edge rather than on it.
            step = (float)(unitHeight * CalculateDateDifference(baseUnit,
                AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.pcx().__n9f14025af0065b30e47e23eb()),
                value, axis.pcx().__n9f14025af0065b30e47e23eb()));

            // This shifts the position by half a unit so the label sits in the middle of its unit
            // slot.
            if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
                offset += (float)(unitHeight / 2d);

            if (axis.__n2c624232cdd221771294dfbb())
            {
                tickPosition += step;
                labelTop = plotArea.Y + offset;
            }
            else
            {
                tickPosition -= step;
                labelTop = plotArea.Y + plotArea.Height - offset;
            }
            // This centres the label box of height pcd on the computed position.
            labelTop -= axis.pcd / 2f;

            // Labels are drawn only for every n-th value and never when pcj is 0.
            if (axis.pcj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
            {
                string text;
                Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
                if (hasCustomLabels && useCustom)
                {
                    text = FormatAxisValue(axis, axis.pci[index]);
                    color = TableCellPainter.ParseColorValue(axis.pci[index], labelStyle.__nd4735e3a265e16eee03f5971(), color);
                    // A custom point whose value converts to the same integer overrides the text
                    // and colour, and the first match wins. Without a match, the axis format and
                    // the colour from the label style remain.
                    foreach (ChartDataPoint2 point in customPoints)
                    {
                        if (ChartLayoutHelper.ConvertToInt32(point.__n5feceb66ffc86f38d952786c(), model.__n9f14025af0065b30e47e23eb()) == Convert.ToInt32(axis.pci[index]))
                        {
                            string format = point.__nd4735e3a265e16eee03f5971();
                            bool linked = point.__n6b86b273ff34fce19d6b804e();
                            text = TableCellPainter.FormatValue(axis.pci[index], format, linked);
                            color = TableCellPainter.ParseColorValue(axis.pci[index], format, color);
                            break;
                        }
                    }
                }
                else
                {
                    text = FormatAxisValue(axis, axis.pci[index]);
                    color = TableCellPainter.ParseColorValue(axis.pci[index], labelStyle.__nd4735e3a265e16eee03f5971(), color);
                }

                RectangleF bounds = new RectangleF(labelX, labelTop, axis.pcc, axis.pcd);
                DrawLabel(context, Rectangle.Round(bounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }

            // Major ticks follow their own index interval and are drawn only when they fall within
            // the plot area's vertical extent, edges included.
            if (index % axis.__nb7a56873cd771f2c446d369b() == 0
                && tickPosition >= plotArea.Y
                && tickPosition <= plotArea.Y + plotArea.Height)
            {
                DrawAxisLine(context, axis, mirrored, axisX, tickPosition);
            }
        }

        float minorPosition;
        if (axis.__n2c624232cdd221771294dfbb())
            minorPosition = plotArea.Y;
        else
            minorPosition = plotArea.Y + plotArea.Height;

        // The minor pass steps from minValue by the minor interval and tracks the next major
        // boundary, so no minor tick is drawn over a major one. For example, with major 2 and
        // minor 1 starting at 0: 1 is drawn, 2 matches nextMajor and is skipped, and nextMajor
        // becomes 4.
        int previousValue = minValue;
        int nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minValue, axis.pcx().__n9f14025af0065b30e47e23eb());
        do
        {
            bool drawMinor = true;
            int currentValue = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previousValue, axis.pcx().__n9f14025af0065b30e47e23eb());
            if (currentValue == nextMajor)
            {
                drawMinor = false;
                nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.pcx().__n9f14025af0065b30e47e23eb());
            }
            // If a minor step passes the boundary without landing on it, the boundary advances
            // once so later steps can still match.
            if (currentValue >= nextMajor)
                nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.pcx().__n9f14025af0065b30e47e23eb());

            float delta = (float)(unitHeight * CalculateDateDifference(baseUnit, currentValue, previousValue, axis.pcx().__n9f14025af0065b30e47e23eb()));
            if (delta == 0f)
                break;
            if (axis.__n2c624232cdd221771294dfbb())
                minorPosition += delta;
            else
                minorPosition -= delta;

            // The loop runs until the position leaves the plot area. A delta of zero would never
            // move it out, so such a delta ends the loop above.
            if (drawMinor && minorPosition >= plotArea.Y && minorPosition <= plotArea.Y + plotArea.Height)
                DrawNode(context, axis, mirrored, axisX, minorPosition, plotArea);

            // Being a do-while, the loop always takes the first minor step and then continues
            // while the position stays inside the plot area, edges included.
            previousValue = currentValue;
        }
        while (minorPosition >= plotArea.Y && minorPosition <= plotArea.Y + plotArea.Height);
    }
}
