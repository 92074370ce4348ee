/*
 * Draws a vertical value axis: the axis line, a tick and a formatted label for each kept axis
 * value, a second run of ticks spaced at a fixed interval along the whole axis, and then the
 * axis's layout item. DrawDataLabels places and formats the labels. It calls DrawAxisLine once per
 * kept value and DrawAxisLineWithExtent once at the end. Both tick helpers choose the side of the
 * axis line from a tick kind, isRightSide and the pcl flag of the axis that ResolveLabelStyle
 * returns. Label offsets and tick lengths come from the axis font size through ffs and fft.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Returns early when MathUtil.avmu rejects the plot area. Otherwise values in axis.pci run top
    /// to bottom or bottom to top, as the axis getter tested below decides. Each kept value gets a
    /// y position, an optional label and a tick; the shared end steps follow.
    /// </summary>
    internal static void DrawDataLabels(RenderContext3 context, ValueAxis axis, bool isRightSide, float axisX, Rectangle plotArea, ChartSeries2 series)
    {
        if (MathUtil.avmu(plotArea))
        {
            return;
        }
        ChartType_Chart chartType_Chart = series.__n7902699be42c8a8e46fbbb45();
        TextStyle2 iCFont__ = axis.pdc();
        DataPoint2 chartTextFormat_ = series.axuv().ahyk(0);
        // When the series has no first data point, the format string is empty, the flag is false
        // and hasNumberFormat stays false, so the axis' own formatting is used instead.
        string align__ = chartTextFormat_ != null ? chartTextFormat_.__ne629fa6598d732768f7c726b() : "";
        bool flag__ = chartTextFormat_ != null && chartTextFormat_.__nb17ef6d19c7a5b1ee83b907c();
        bool hasNumberFormat = false;
        if (iCFont__.__n4e07408562bedb8b60ce05c1() && chartTextFormat_ != null)
        {
            hasNumberFormat = true;
        }
        // The axis line spans the full plot height at axisX, using the pen settings from
        // axis.pcz().
        PenFactory.amif(context, axisX, plotArea.Y, axisX, plotArea.Bottom, axis.pcz());
        ItemState2 layoutInfo = axis.pcs();
        TextAlignment alignType = TextAlignment.Right;
        float startx = 0f;
        // Label gap: twice the value ffs gives for the axis font size. It shifts
        // right-aligned-side labels away from the line and narrows each label box by the same
        // amount.
        float length = 2f * ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        float offset = axis.pcd / 2f;
        // pcj chooses where labels go: 1 puts them left of the plot area, 2 right of it, and 3
        // beside axisX on the side given by isRightSide. For 0 the loops below draw ticks without
        // labels; any other value keeps startx at 0 with right alignment.
        if (axis.pcj == 1)
        {
            startx = plotArea.X - axis.pcc;
            // The layout rectangle arsm is moved so that its right edge ends at startx, keeping it
            // left of the labels.
            layoutInfo.fgi().arsm.X = (int)startx - layoutInfo.fgi().arsm.Width;
        }
        else if (axis.pcj == 2)
        {
            alignType = TextAlignment.Left;
            startx = plotArea.Right;
            // Left-aligned labels start one gap past the plot area's right edge, and the layout
            // rectangle goes a further pcc beyond them.
            startx += length;
            layoutInfo.fgi().arsm.X = (int)(startx + axis.pcc);
        }
        else if (axis.pcj == 3)
        {
            if (isRightSide)
            {
                alignType = TextAlignment.Left;
                startx = axisX;
                startx += length;
                layoutInfo.fgi().arsm.X = (int)(startx + axis.pcc);
            }
            else
            {
                startx = axisX - axis.pcc;
                layoutInfo.fgi().arsm.X = (int)startx - layoutInfo.fgi().arsm.Width;
            }
        }
        // The layout rectangle's top is aligned with the plot area before it is sized at the end.
        layoutInfo.fgi().arsm.Y = plotArea.Y;
        ArrayList values = axis.pci;
        double startValue = axis.__n4a44dc15364204a80fe80e90();
        double endValue = axis.pdf();
        double step = axis.pdg();
        axis.pdh();
        // This getter picks the walk order and the y formula: true walks values forward using the
        // range from the two getters also used in DrawAxisLineWithExtent, false walks backward
        // using startValue and endValue.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            for (int i = 0; i < values.Count; i++)
            {
                double labNum = (double)values[i];
                double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmu(labNum) : labNum;
                bool isConsecutive;
                // A value is kept only when Math.Abs of MathUtil.avmv, applied to it and one
                // neighbour, equals step exactly. Indexes 0 and 1 are checked against the next
                // value, or kept outright when none follows; later indexes are checked against the
                // previous one.
                if (i - 1 <= 0)
                {
                    isConsecutive = i + 1 >= values.Count || Math.Abs(MathUtil.avmv(labNum, (double)values[i + 1])) == step;
                }
                else
                {
                    isConsecutive = Math.Abs(MathUtil.avmv(labNum, (double)values[i - 1])) == step;
                }
                if (!isConsecutive)
                {
                    continue;
                }
                // Linear mapping from value to y. With plotArea.Y 10, Height 200 and a range of 0
                // to 100, a value of 25 lands at 10 + 0.25 × 200 = 60.
                float labelY = (float)(plotArea.Y + (labNum - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height);
                if (axis.pcj != 0)
                {
                    // For percent-stacked charts the value is divided by 100 and the format string
                    // is replaced. align__ is not reset inside the loop, so the replacement also
                    // holds for every later label.
                    if (ChartLayoutHelper.IsPercentStacked(chartType_Chart))
                    {
                        labelValue /= 100d;
                        align__ = TextLineFormatCollection.b("", 8);
                    }
                    // When the getter is false, the value is scaled by ten to the integer taken
                    // from pcs(). For example, 3 turns 2.5 into 2500.
                    if (!axis.__ne7f6c011776e8db7cd330b54())
                    {
                        labelValue *= Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
                    }
                    string labelText;
                    Color colorValue = iCFont__.__n6b86b273ff34fce19d6b804e();
                    // Both branches derive a colour through ParseColorValue from the chosen format
                    // string, starting from the font colour. Only the text source differs: the
                    // series point format or FormatAxisValue.
                    if (hasNumberFormat)
                    {
                        labelText = TableCellPainter.FormatValue(labelValue, align__, flag__);
                        colorValue = TableCellPainter.ParseColorValue(labelValue, align__, colorValue);
                    }
                    else
                    {
                        labelText = FormatAxisValue(axis, labelValue);
                        colorValue = TableCellPainter.ParseColorValue(labelValue, iCFont__.__nd4735e3a265e16eee03f5971(), colorValue);
                    }
                    // The box is centred on labelY because offset is half its height pcd; with
                    // labelY 60 and pcd 14 its top is 53. Its width is pcc less the gap.
                    RectangleF bounds = new RectangleF(startx, labelY - offset, axis.pcc - length, axis.pcd);
                    DrawLabel(context, Rectangle.Round(bounds), labelText, iCFont__.__nef2d127de37b942baad06145(), iCFont__.__n5feceb66ffc86f38d952786c(), colorValue, alignType, TextAlignment.Center);
                }
                // The tick is drawn for every kept value, including when pcj is 0 and no label is
                // drawn.
                DrawAxisLine(context, axis, isRightSide, axisX, labelY);
            }
        }
        else
        {
            for (int i = values.Count - 1; i >= 0; i--)
            {
                double labNum = (double)values[i];
                double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmu(labNum) : labNum;
                bool isConsecutive;
                if (i - 1 <= 0)
                {
                    isConsecutive = i + 1 >= values.Count || Math.Abs(MathUtil.avmv(labNum, (double)values[i + 1])) == step;
                }
                else
                {
                    isConsecutive = Math.Abs(MathUtil.avmv(labNum, (double)values[i - 1])) == step;
                }
                if (!isConsecutive)
                {
                    continue;
                }
                // Reverse mapping puts startValue at the top. With startValue 100, endValue 0, Y
                // 10 and Height 200, a value of 25 lands at 10 + 75/100 × 200 = 160.
                float labelY = (float)(plotArea.Y + (startValue - labNum) / (startValue - endValue) * plotArea.Height);
                if (axis.pcj != 0)
                {
                    if (ChartLayoutHelper.IsPercentStacked(chartType_Chart))
                    {
                        labelValue /= 100d;
                        align__ = TextLineFormatCollection.b("", 8);
                    }
                    if (!axis.__ne7f6c011776e8db7cd330b54())
                    {
                        labelValue *= Math.Pow(10d, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
                    }
                    string labelText;
                    Color colorValue = iCFont__.__n6b86b273ff34fce19d6b804e();
                    if (hasNumberFormat)
                    {
                        labelText = TableCellPainter.FormatValue(labelValue, align__, flag__);
                        colorValue = TableCellPainter.ParseColorValue(labelValue, align__, colorValue);
                    }
                    else
                    {
                        labelText = FormatAxisValue(axis, labelValue);
                        colorValue = TableCellPainter.ParseColorValue(labelValue, iCFont__.__nd4735e3a265e16eee03f5971(), colorValue);
                    }
                    RectangleF bounds = new RectangleF(startx, labelY - offset, axis.pcc - length, axis.pcd);
                    DrawLabel(context, Rectangle.Round(bounds), labelText, iCFont__.__nef2d127de37b942baad06145(), iCFont__.__n5feceb66ffc86f38d952786c(), colorValue, alignType, TextAlignment.Center);
                }
                DrawAxisLine(context, axis, isRightSide, axisX, labelY);
            }
        }
        // After the per-value ticks, one more pass marks the axis at even intervals between the
        // plot's top and bottom.
        DrawAxisLineWithExtent(context, axis, isRightSide, axisX, plotArea.Y, plotArea.Bottom);
        // The layout item returned by fgi is sized to the plot area before TextPainter draws it
        // with axis.pcx().
        layoutInfo.fgi().artd(plotArea.Width);
        layoutInfo.fgi().__n5feceb66ffc86f38d952786c(plotArea.Height);
        TextPainter.DrawLayout(axis.pcx(), layoutInfo);
    }

    /// <summary>
    /// Draws one horizontal tick at y, ffs(font size) long, on the right, left or both sides of
    /// axisX.
    /// </summary>
    private static void DrawAxisLine(RenderContext3 context, ValueAxis axis, bool isRightSide, float axisX, float y)
    {
        ValueAxis labelAxis = ResolveLabelStyle(axis);
        bool drawRight = false;
        bool drawLeft = false;
        // Cross draws both sides. For Inside the tick goes right on a left-side axis and left on a
        // right-side one; Outside does the opposite. A true pcl on the resolved axis swaps each of
        // these, and any kind other than these three draws nothing.
        FillKind3 tickKind = axis.__n3fdba35f04dc8c462986c992();
        switch (tickKind)
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (isRightSide)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (labelAxis.pcl)
                {
                    if (isRightSide)
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                    else
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (isRightSide)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (labelAxis.pcl)
                {
                    if (isRightSide)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                    else
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                }
                break;
        }
        float tickLength = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        if (drawRight)
        {
            PenFactory.amif(context, axisX, y, axisX + tickLength, y, axis.pcz());
        }
        if (drawLeft)
        {
            PenFactory.amif(context, axisX - tickLength, y, axisX, y, axis.pcz());
        }
    }

    /// <summary>
    /// Draws ticks at a fixed pixel interval from one end of the span to the other, using the tick
    /// kind from __n4523540f1504cd17100c4835 and the same side rules as DrawAxisLine. Nothing is
    /// drawn for None.
    /// </summary>
    private static void DrawAxisLineWithExtent(RenderContext3 context, ValueAxis axis, bool isRightSide, float axisX, float startY, float endY)
    {
        if (axis.__n4523540f1504cd17100c4835() == FillKind3.None)
        {
            return;
        }
        ValueAxis labelAxis = ResolveLabelStyle(axis);
        bool drawRight = false;
        bool drawLeft = false;
        FillKind3 tickKind = axis.__n4523540f1504cd17100c4835();
        switch (tickKind)
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (isRightSide)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (labelAxis.pcl)
                {
                    if (isRightSide)
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                    else
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (isRightSide)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (labelAxis.pcl)
                {
                    if (isRightSide)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                    else
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                }
                break;
        }
        // Converts the axis interval value into pixels. An interval of 20 over a range of 100 and
        // a height of 200 gives 40.
        float interval = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (endY - startY));
        float position;
        // The start end follows the same getter that sets the label walk order, so these ticks run
        // in the same direction. A negative interval walks upward from endY.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            position = startY;
        }
        else
        {
            position = endY;
            interval = -interval;
        }
        // These ticks use fft rather than ffs for their length, so their length can differ from
        // the per-value ticks.
        float tickLength = fft(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        // The body runs at least once. The loop stops on a zero interval, so it cannot repeat
        // forever, or once the position leaves the inclusive span. From 10 to 210 by 40, ticks
        // fall at 10, 50, 90, 130, 170 and 210.
        do
        {
            if (drawRight)
            {
                PenFactory.amif(context, axisX, position, axisX + tickLength, position, axis.pcz());
            }
            if (drawLeft)
            {
                PenFactory.amif(context, axisX - tickLength, position, axisX, position, axis.pcz());
            }
            position += interval;
        }
        while (interval != 0f && startY <= position && position <= endY);
    }
}
