/*
 * Draws a horizontal value axis: the axis line, the value labels and the tick marks, inside a
 * given bounds rectangle. LayoutLabels treats the values in pci as integers. It turns each one
 * into a count of units past the minimum through CalculateDateDifference, then multiplies that
 * count by a per-unit width. A second pass walks minor steps with AddDateUnits to place minor
 * ticks. LayoutSeriesLabels maps numeric values linearly between the axis minimum and maximum, and
 * finishes with DrawTree and TextPainter.DrawLayout on the axis state it has positioned. Both
 * methods measure from the right edge instead of the left when __n2c624232cdd221771294dfbb() is
 * true.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Major ticks are drawn through DrawLeftBranch and minor ticks through DrawRightBranch, both
    /// along the line at axisPosition.
    /// </summary>
    private static void LayoutLabels(RenderContext3 context, ValueAxis axis, bool opposite, float axisPosition, Rectangle bounds)
    {
        ArrayList values = axis.pci;
        ChartModel2 model = axis.pcx();
        PenFactory.amif(context, bounds.X, axisPosition, bounds.Right, axisPosition, axis.pcz());
        float labelTop = 0f;
        // The gap between the bounds or axis line and the label row is the style's rdl() value.
        // When labels are shown, ffs of the font size is added to it.
        float offset = axis.pdc().rdl();
        if (axis.pcj != 0)
        {
            offset += ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        }
        float textY = 0f;
        // A pcj of 1 puts the label row below bounds.Bottom. A pcj of 2 puts it above bounds.Y,
        // and subtracts the label height pce so the box ends offset above the top edge. A pcj of 3
        // places it against the axis line, above when opposite. Any other value leaves labelTop
        // and textY at 0.
        if (axis.pcj == 1)
        {
            labelTop = bounds.Bottom + offset;
            textY = bounds.Bottom + offset;
        }
        else if (axis.pcj == 2)
        {
            labelTop = bounds.Y - offset - axis.pce;
            textY = bounds.Y - offset;
        }
        else if (axis.pcj == 3)
        {
            if (opposite)
            {
                labelTop = axisPosition - offset - axis.pce;
                textY = axisPosition - offset;
            }
            else
            {
                labelTop = axisPosition + offset;
                textY = axisPosition + offset;
            }
        }
        TextStyle2 style = axis.pdc();
        ArrayList customValues;
        ArrayList[] customLevels;
        bool useCustom;
        // pcy() picks which of the two sets of custom label entries on model.cxl() is used,
        // together with its matching enable flag.
        if (axis.pcy() != 0)
        {
            customValues = model.cxl().atje();
            customLevels = model.cxl().atjh();
            useCustom = model.cxl().atiy;
        }
        else
        {
            customValues = model.cxl().atjc();
            customLevels = model.cxl().atjg();
            useCustom = model.cxl().atix;
        }
        // Custom labels count as present when the style flag is set or custom levels exist. Either
        // way, customValues must be non-empty.
        bool hasCustom = false;
        if (style.__n4e07408562bedb8b60ce05c1() && customValues.Count > 0)
        {
            hasCustom = true;
        }
        if (customLevels != null && customLevels.Length > 0 && customValues.Count > 0)
        {
            hasCustom = true;
        }
        int count;
        int maximum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        PairedIndex origin = axis.__n4523540f1504cd17100c4835();
        // Example: if CalculateDateDifference gives 4, the first branch uses 5 slots so each value
        // can sit centred in its own slot. The other branch uses 4 slots, raised to 1 if it is 0,
        // so unitWidth always has a nonzero divisor.
        if (model.cxf().__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            count = CalculateDateDifference(origin, maximum, minimum, axis.pcx().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            count = CalculateDateDifference(origin, maximum, minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
            if (count == 0)
            {
                count = 1;
            }
        }
        // Example: a width of 400 split into 5 slots gives a unitWidth of 80.
        double unitWidth = (double)bounds.Width / (double)count;
        // tickPosition accumulates one span per value, so major ticks follow the stepped interval
        // widths, while labels follow the absolute distance.
        float tickPosition = axis.__n2c624232cdd221771294dfbb() ? bounds.X + bounds.Width : bounds.X;
        SizeF labelSize = new SizeF(axis.pcc, axis.pce);
        for (int index = 0; index < values.Count; index++)
        {
            // Each value is read through int.Parse of its text, so a non-integer entry throws
            // FormatException.
            int value = int.Parse(axis.pci[index].ToString());
            int units = CalculateDateDifference(origin, value, minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
            float distance = (float)(unitWidth * units);
            // span is unitWidth times the number of units between value and the value AddDateUnits
            // produces from it with the axis major-step settings.
            float span = (float)(unitWidth * CalculateDateDifference(origin, AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.pcx().__n9f14025af0065b30e47e23eb()), value, axis.pcx().__n9f14025af0065b30e47e23eb()));
            // Centring in the slot: with a unitWidth of 80 and units of 2, distance becomes 160 +
            // 40 = 200.
            if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
            {
                distance += (float)(unitWidth / 2d);
            }
            float labelX;
            float textX;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                labelX = bounds.X + bounds.Width - distance;
                textX = labelX;
                tickPosition -= span;
            }
            else
            {
                labelX = bounds.X + distance;
                textX = labelX;
                tickPosition += span;
            }
            // Only every n-th value gets a label, with n from __n535fa30d7e25dd8a49f15367(). Index
            // 0 is always labelled.
            if (axis.pcj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
            {
                Color color = style.__n6b86b273ff34fce19d6b804e();
                string text = FormatAxisValue(axis, axis.pci[index]);
                color = TableCellPainter.ParseColorValue(axis.pci[index], style.__nd4735e3a265e16eee03f5971(), color);
                // The first custom entry whose converted key equals this value replaces the
                // default text and colour, and the loop then stops.
                if (hasCustom && useCustom)
                {
                    foreach (ChartDataPoint2 point in customValues)
                    {
                        if (ChartLayoutHelper.ConvertToInt32(point.__n5feceb66ffc86f38d952786c(), model.__n9f14025af0065b30e47e23eb()) != Convert.ToInt32(axis.pci[index]))
                        {
                            continue;
                        }
                        string format = point.__nd4735e3a265e16eee03f5971();
                        bool formatFlag = point.__n6b86b273ff34fce19d6b804e();
                        text = TableCellPainter.FormatValue(axis.pci[index], format, formatFlag);
                        color = TableCellPainter.ParseColorValue(axis.pci[index], format, color);
                        break;
                    }
                }
                // The label box takes the smaller of pce and the measured text height.
                float height = axis.pce;
                Size measured = TextMeasurer.vcw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelSize, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < axis.pce)
                {
                    height = measured.Height;
                }
                // The box is pcc wide and centred horizontally on labelX.
                RectangleF labelRect = new RectangleF(labelX - axis.pcc / 2f, labelTop, axis.pcc, height);
                int rotation = style.__nef2d127de37b942baad06145();
                // Angles of 0 and ±90 are drawn into the rounded box. Any other angle uses
                // DrawTrimmedText anchored at (textX, textY).
                if (rotation == 0 || rotation == 90 || rotation == -90)
                {
                    DrawLabel(context, Rectangle.Round(labelRect), text, rotation, style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                else
                {
                    DrawTrimmedText(context, text, new PointF(textX, textY), new SizeF(axis.pcc, height), rotation, style.__n5feceb66ffc86f38d952786c(), color, axis.pcr());
                }
            }
            // A major tick is drawn every m values, with m from __nb7a56873cd771f2c446d369b(), and
            // only while the running tickPosition lies within the horizontal extent of bounds.
            if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width)
            {
                DrawLeftBranch(context, axis, opposite, tickPosition, axisPosition, bounds);
            }
        }
        // The minor pass restarts at the same edge. current advances by the minor step, and
        // nextMajor stays ahead on the major step, so positions that land on a major value are
        // skipped here.
        float minorPosition = axis.__n2c624232cdd221771294dfbb() ? bounds.X + bounds.Width : bounds.X;
        int current = minimum;
        int nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minimum, axis.pcx().__n9f14025af0065b30e47e23eb());
        do
        {
            bool isMinor = true;
            int next = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), current, axis.pcx().__n9f14025af0065b30e47e23eb());
            // Landing exactly on the next major value means a major tick already covers this spot.
            // The step is therefore not drawn, and nextMajor moves one major step on.
            if (next == nextMajor)
            {
                isMinor = false;
                nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.pcx().__n9f14025af0065b30e47e23eb());
            }
            // If the minor step reached or passed nextMajor, nextMajor is advanced once more so
            // the next comparison looks at a later major value.
            if (next >= nextMajor)
            {
                nextMajor = AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.pcx().__n9f14025af0065b30e47e23eb());
            }
            float step = (float)(unitWidth * CalculateDateDifference(origin, next, current, axis.pcx().__n9f14025af0065b30e47e23eb()));
            // A zero-width step would leave minorPosition unchanged and the loop would never end,
            // so the pass stops here.
            if (step == 0f)
            {
                break;
            }
            if (axis.__n2c624232cdd221771294dfbb())
            {
                minorPosition -= step;
            }
            else
            {
                minorPosition += step;
            }
            if (isMinor && minorPosition >= bounds.X && minorPosition <= bounds.X + bounds.Width)
            {
                DrawRightBranch(context, axis, opposite, minorPosition, axisPosition, bounds);
            }
            // The loop ends once minorPosition leaves the bounds, so termination depends on pixel
            // position, not on current reaching the maximum.
            current = next;
        }
        while (minorPosition >= bounds.X && minorPosition <= bounds.X + bounds.Width);
    }

    /// <summary>
    /// Does nothing when MathUtil.avmu(bounds) is true. Otherwise it places labels at linear
    /// positions between the axis minimum and maximum, and positions the axis state rectangle arsm
    /// next to the label row.
    /// </summary>
    internal static void LayoutSeriesLabels(RenderContext3 context, ValueAxis axis, bool opposite, float axisPosition, Rectangle bounds, ChartSeries2 series)
    {
        if (MathUtil.avmu(bounds))
        {
            return;
        }
        ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
        TextStyle2 style = axis.pdc();
        // Format text and flag come from the series' first data point. They are used only when the
        // style flag is set and that point exists.
        DataPoint2 point = series.axuv().ahyk(0);
        string format = point != null ? point.__ne629fa6598d732768f7c726b() : null;
        bool formatFlag = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
        bool useSeriesFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useSeriesFormat = true;
        }
        PenFactory.amif(context, bounds.X, axisPosition, bounds.Right, axisPosition, axis.pcz());
        ItemState2 state = axis.pcs();
        float labelTop = 0f;
        // margin is twice ffs of the font size. It pushes below-axis labels down and is also taken
        // off each label box's height.
        float margin = 2f * ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        float halfWidth = axis.pcc / 2f;
        // Same pcj placement scheme as LayoutLabels. When the labels sit below, arsm goes under
        // the row at labelTop + pcd. When they sit above, its Y is the rounded labelTop minus
        // fgi().__nef2d127de37b942baad06145().
        if (axis.pcj == 1)
        {
            labelTop = bounds.Bottom;
            labelTop += margin;
            state.fgi().arsm.Y = (int)(labelTop + axis.pcd);
        }
        else if (axis.pcj == 2)
        {
            labelTop = bounds.Y - axis.pcd;
            state.fgi().arsm.Y = (int)labelTop - state.fgi().__nef2d127de37b942baad06145();
        }
        else if (axis.pcj == 3)
        {
            if (opposite)
            {
                labelTop = axisPosition - axis.pcd;
                state.fgi().arsm.Y = (int)labelTop - state.fgi().__nef2d127de37b942baad06145();
            }
            else
            {
                labelTop = axisPosition;
                labelTop += margin;
                state.fgi().arsm.Y = (int)(labelTop + axis.pcd);
            }
        }
        // arsm is right-aligned to bounds.Right.
        state.fgi().arsm.X = bounds.Right - state.fgi().arsm.Width;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            // In reversed mode values are visited from last to first, and each is measured from
            // the maximum.
            for (int index = axis.pci.Count - 1; index >= 0; index--)
            {
                double value = (double)axis.pci[index];
                // A value is kept only when the absolute MathUtil.avmv result against a neighbour
                // equals __n8527a891e224136950ff32ca(). From index 2 the neighbour is the previous
                // value. Indices 0 and 1 compare with the next value and are kept when there is
                // none.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathUtil.avmv(value, (double)axis.pci[index - 1])) != axis.__n8527a891e224136950ff32ca())
                    {
                        continue;
                    }
                }
                else if (index + 1 < axis.pci.Count && Math.Abs(MathUtil.avmv(value, (double)axis.pci[index + 1])) != axis.__n8527a891e224136950ff32ca())
                {
                    continue;
                }
                // Example: with a minimum of 0, a maximum of 100, a width of 400 and a value of
                // 25, the reversed position is X + 300.
                float position = (float)(bounds.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (axis.pcj != 0)
                {
                    if (ChartLayoutHelper.IsPercentStacked(chartType))
                    {
                        value /= 100d;
                        format = TextLineFormatCollection.b("", 10);
                    }
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    // The value is scaled by 10 raised to the integer part of
                    // pcs().__n6b86b273ff34fce19d6b804e(). With an exponent of 3, 1.5 becomes
                    // 1500.
                    value *= Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
                    string text;
                    if (useSeriesFormat)
                    {
                        text = TableCellPainter.FormatValue(value, format, formatFlag);
                        color = TableCellPainter.ParseColorValue(value, format, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = TableCellPainter.ParseColorValue(value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    // The label box is pcc wide, centred on position, and pcd minus margin tall.
                    RectangleF labelRect = new RectangleF(position - halfWidth, labelTop, axis.pcc, axis.pcd - margin);
                    DrawLabel(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // The tick is drawn for every kept value, even when pcj is 0 and no label is
                // drawn.
                DrawLeftBranch(context, axis, opposite, position, axisPosition, bounds);
            }
        }
        else
        {
            for (int index = 0; index < axis.pci.Count; index++)
            {
                double value = (double)axis.pci[index];
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathUtil.avmv(value, (double)axis.pci[index - 1])) != axis.__n8527a891e224136950ff32ca())
                    {
                        continue;
                    }
                }
                else if (index + 1 < axis.pci.Count && Math.Abs(MathUtil.avmv(value, (double)axis.pci[index + 1])) != axis.__n8527a891e224136950ff32ca())
                {
                    continue;
                }
                // Example: with a minimum of 0, a maximum of 100, a width of 400 and a value of
                // 25, the position is X + 100.
                float position = (float)(bounds.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
                if (axis.pcj != 0)
                {
                    if (ChartLayoutHelper.IsPercentStacked(chartType))
                    {
                        value /= 100d;
                        format = TextLineFormatCollection.b("", 10);
                    }
                    Color color = style.__n6b86b273ff34fce19d6b804e();
                    value *= Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
                    string text;
                    if (useSeriesFormat)
                    {
                        text = TableCellPainter.FormatValue(value, format, formatFlag);
                        color = TableCellPainter.ParseColorValue(value, format, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = TableCellPainter.ParseColorValue(value, style.__nd4735e3a265e16eee03f5971(), color);
                    }
                    RectangleF labelRect = new RectangleF(position - halfWidth, labelTop, axis.pcc, axis.pcd - margin);
                    DrawLabel(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
                }
                DrawLeftBranch(context, axis, opposite, position, axisPosition, bounds);
            }
        }
        // After the per-value ticks, DrawTree spans the full width. TextPainter.DrawLayout then
        // draws with the state whose arsm position was set above, so it must run last.
        DrawTree(context, axis, opposite, axisPosition, bounds.X, bounds.Right, bounds);
        TextPainter.DrawLayout(axis.pcx(), state);
    }
}
