/*
 * Paints the labels and tick marks of a chart value axis. PaintDataLabels draws the axis line
 * between the two points returned by ChartLayout3.GetPieSliceOutline and places one centred label
 * for each kept value in axis.pci, at an X position scaled linearly between the axis minimum and
 * maximum. It then calls PaintLeaderLines, which walks from one outline end to the other drawing
 * major and then minor ticks. PaintCategoryLabels stacks right-aligned labels in equal-height rows
 * to the left of the outline start, then hands off to RenderRows and, when multi-level data
 * exists, to DrawLevel. Both entry points return at once when axis.pcx().cxm().artk() is true.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    internal static void PaintDataLabels(RenderContext3 context, ValueAxis axis)
    {
        if (axis.pcx().cxm().artk())
        {
            return;
        }

        ChartModel2 chart = axis.pcx();
        ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        chart.cxr();
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);
        PenFactory.amig(context, outline[0], outline[1], axis.pcz());
        TextStyle2 style = axis.pdc();
        ChartSeries2 series = chart.cxl().atjd(0);
        DataPoint2 firstPoint = series.axuv().ahyk(0);
        // The number format and source-linked flag come only from the first point of series 0 and
        // are reused for every label; both fall back to null and false when that point is missing.
        string numberFormat = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : null;
        bool sourceLinked = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
        bool useSeriesFormat = style.__n4e07408562bedb8b60ce05c1() && firstPoint != null;

        // Labels hang below the axis line, one ffs-derived distance (the same value
        // PaintLeaderLines uses as the major tick length) under outline[0].Y.
        float top = outline[0].Y + ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        ArrayList values = axis.pci;
        // When the __ne7f6c011776e8db7cd330b54 flag is set, the maximum, minimum and step are all
        // passed through MathUtil.avmt so they share one scale for the spacing test below.
        double maximum = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double step = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        for (int index = 0; index < axis.pci.Count; index++)
        {
            double rawValue = (double)axis.pci[index];
            double value = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmu(rawValue) : rawValue;

            // Values from index 2 on are checked against the preceding value; indices 0 and 1 are
            // checked against the following one. A value whose avmv distance to its neighbour is
            // not exactly the step is skipped, and a lone value is never skipped.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathUtil.avmv(rawValue, (double)values[index - 1])) != step)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count && Math.Abs(MathUtil.avmv(rawValue, (double)values[index + 1])) != step)
            {
                continue;
            }

            // Linear mapping onto the axis length: with minimum 0, maximum 100, rawValue 25 and
            // axsq() 200, position is 50, so it lands at outline[0].X + 50, or at outline[1].X -
            // 50 when the axis is reversed.
            float position = (float)((rawValue - minimum) / (maximum - minimum) * chart.cxr().axsq());
            if (axis.__n2c624232cdd221771294dfbb())
            {
                position = outline[1].X - position;
            }
            else
            {
                position = outline[0].X + position;
            }

            // This check comes after the position is computed, so hidden labels still cost that
            // work but draw nothing.
            if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.None)
            {
                continue;
            }

            // Percent-stacked values arrive scaled by 100 and are divided back to a fraction. The
            // replacement format is assigned to numberFormat and stays in effect for all later
            // labels.
            if (ChartLayoutHelper.IsPercentStacked(chartType))
            {
                value /= 100.0;
                numberFormat = TextLineFormatCollection.b("", 10);
            }

            // Outside the avmt/avmu scaling, the value is multiplied by ten to the integer taken
            // from pcs(); for example, an exponent of -3 turns 5000 into 5.
            if (!axis.__ne7f6c011776e8db7cd330b54())
            {
                value = value * Math.Pow(10.0, (int)axis.pcs().__n6b86b273ff34fce19d6b804e());
            }

            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            // Without the series format, text and colour follow the axis's own format. With it,
            // they follow the first point's format, so both stay consistent with the chosen
            // source.
            if (!useSeriesFormat)
            {
                text = FormatAxisValue(axis, value);
                color = TableCellPainter.ParseColorValue(value, style.__nd4735e3a265e16eee03f5971(), color);
            }
            else
            {
                text = TableCellPainter.FormatValue(value, numberFormat, sourceLinked);
                color = TableCellPainter.ParseColorValue(value, numberFormat, color);
            }

            // The label box is pcc wide and pcd high, centred horizontally on position and
            // starting at top.
            RectangleF labelBounds = new RectangleF(position - axis.pcc / 2f, top, axis.pcc, axis.pcd);
            DrawLabel(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Top);
        }

        PaintLeaderLines(context, axis);
    }

    private static void PaintLeaderLines(RenderContext3 context, ValueAxis axis)
    {
        ChartModel2 chart = axis.pcx();
        chart.cxr();

        // No ticks are drawn when both the major and minor tick kinds are None, or when the pen
        // from pcz() fails its avpg() check.
        if (axis.__n3fdba35f04dc8c462986c992() == FillKind3.None && axis.__n4523540f1504cd17100c4835() == FillKind3.None)
        {
            return;
        }
        if (!axis.pcz().avpg())
        {
            return;
        }

        float majorLength = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        float minorLength = fft(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);

        // Cross draws on both sides of the line, Inside only above it (toward smaller Y), and
        // Outside only below it; any other kind draws nothing on either side.
        bool drawInside = false;
        bool drawOutside = false;
        switch (axis.__n3fdba35f04dc8c462986c992())
        {
            case FillKind3.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case FillKind3.Inside:
                drawInside = true;
                break;
            case FillKind3.Outside:
                drawOutside = true;
                break;
        }

        PointF start;
        PointF end;
        // On a reversed axis the walk starts at outline[1] and moves toward outline[0], so scale
        // becomes negative and x decreases.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            start = outline[1];
            end = outline[0];
        }
        else
        {
            start = outline[0];
            end = outline[1];
        }

        // Pixels per axis unit; for example, 400 pixels across a range of 0 to 100 gives 4, so a
        // step of 25 advances 100 pixels per tick.
        float scale = (float)((end.X - start.X) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()));
        float x = start.X;
        float y = start.Y;
        while (IsTickInRange(x, start, end))
        {
            if (drawInside)
            {
                PenFactory.amif(context, x, y - majorLength, x, y, axis.pcz());
            }
            if (drawOutside)
            {
                PenFactory.amif(context, x, y, x, y + majorLength, axis.pcz());
            }
            x += scale * (float)axis.__n8527a891e224136950ff32ca();
        }

        drawInside = false;
        drawOutside = false;
        switch (axis.__n4523540f1504cd17100c4835())
        {
            case FillKind3.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case FillKind3.Inside:
                drawInside = true;
                break;
            case FillKind3.Outside:
                drawOutside = true;
                break;
        }

        // The minor pass restarts at the same origin, so minor ticks may overlap major ones. It
        // advances by the __n4ec9599fc203d176a301536c interval instead of the major step.
        x = start.X;
        y = start.Y;
        while (IsTickInRange(x, start, end))
        {
            if (drawInside)
            {
                PenFactory.amif(context, x, y - minorLength, x, y, axis.pcz());
            }
            if (drawOutside)
            {
                PenFactory.amif(context, x, y, x, y + minorLength, axis.pcz());
            }
            x += scale * (float)axis.__n4ec9599fc203d176a301536c();
        }
    }

    /// <summary>
    /// Accepts a position between the ends in either direction. Rounding also keeps a tick that has
    /// drifted just past an end, such as 200.0001 against an end of 200, so the final tick is still
    /// drawn.
    /// </summary>
    private static bool IsTickInRange(float position, PointF start, PointF end)
    {
        return (start.X <= position && position <= end.X)
            || (start.X >= position && position >= end.X)
            || Math.Round(position) == Math.Round(start.X)
            || Math.Round(position) == Math.Round(end.X);
    }

    internal static void PaintCategoryLabels(RenderContext3 context, ValueAxis axis, int categoryCount, Rectangle bounds)
    {
        if (axis.pcx().cxm().artk())
        {
            return;
        }
        // Custom label positions are handled entirely by RenderContent.
        if (axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Custom)
        {
            RenderContent(context, axis);
            return;
        }

        ChartModel2 chart = axis.pcx();
        chart.cxr();
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);
        ChartLayout3.GetLabelAnchor(chart);

        // span is the distance from the crossing value (__n4b227777d4dd1fc61c6f884f) to the
        // minimum, or to the maximum when the cross axis is reversed. With range 0 to 10, crossing
        // 4, not reversed and axsq() 200, span is 4 and offset is 80.
        double span;
        if (chart.cxn().__n2c624232cdd221771294dfbb())
        {
            span = chart.cxn().__nb17ef6d19c7a5b1ee83b907c() - chart.cxn().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            span = chart.cxn().__n4b227777d4dd1fc61c6f884f() - chart.cxn().__nf5ca38f748a1d6eaf726b8a4();
        }

        int offset = (int)(span / (chart.cxn().__nb17ef6d19c7a5b1ee83b907c() - chart.cxn().__nf5ca38f748a1d6eaf726b8a4()) * chart.cxr().axsq());
        // One vertical line of height axss() goes up from the outline start, and a second goes at
        // the crossing offset when that offset is positive.
        PenFactory.amif(context, outline[0].X, outline[0].Y, outline[0].X, outline[0].Y - chart.cxr().axss(), axis.pcz());
        if (offset > 0)
        {
            PenFactory.amif(context, outline[0].X + offset, outline[0].Y, outline[0].X + offset, outline[0].Y - chart.cxr().axss(), axis.pcz());
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Low)
        {
            // This changes the shared outline element, so the label column, axisX and the
            // multi-level start below all move right by the offset.
            outline[0].X += offset;
        }

        float gap = axis.pdc().rdl();
        TextAlignment alignment = TextAlignment.Right;
        // The label column has width pcf and ends gap pixels left of the axis line, matching the
        // right alignment.
        float left = outline[0].X - axis.pcf - gap;
        float rowHeight = chart.cxr().axss() / categoryCount;
        TextStyle2 style = axis.pdc();
        ArrayList points = axis.pcx().cxl().atjc();
        bool usePointFormat = style.__n4e07408562bedb8b60ce05c1() && points.Count > 0;

        // Rows divide axss() equally: with axss() 300 and 3 categories, rowHeight is 100 and row 0
        // is centred 50 pixels from the bottom edge, or from the top edge (outline[0].Y - axss())
        // when reversed.
        for (int index = 0; index < categoryCount; index++)
        {
            double center = index * rowHeight;
            center += rowHeight / 2f;

            float top;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                top = (float)(outline[0].Y - chart.cxr().axss() + center) - axis.pce / 2f;
            }
            else
            {
                top = (float)(outline[0].Y - center) - axis.pce / 2f;
            }

            // Only every Nth category gets a label, where N is the __n535fa30d7e25dd8a49f15367
            // interval, and only while pci still has a value for it.
            if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.None
                || index % axis.__n535fa30d7e25dd8a49f15367() != 0
                || index >= axis.pci.Count)
            {
                continue;
            }

            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (usePointFormat)
            {
                // Categories beyond the point list fall back to an empty format and no source
                // link.
                string format = index < points.Count ? ((ChartDataPoint2)points[index]).__nd4735e3a265e16eee03f5971() : "";
                bool sourceLinked = index < points.Count && ((ChartDataPoint2)points[index]).__n6b86b273ff34fce19d6b804e();
                text = TableCellPainter.FormatValue(axis.pci[index], format, sourceLinked);
                color = TableCellPainter.ParseColorValue(axis.pci[index], format, color);
            }
            else
            {
                text = FormatAxisValue(axis, axis.pci[index]);
                color = TableCellPainter.ParseColorValue(axis.pci[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            RectangleF labelBounds = new RectangleF(left, top, axis.pcf, axis.pce);
            DrawLabel(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
        }

        RenderRows(context, axis, offset, categoryCount);
        chart.cxn().__n2c624232cdd221771294dfbb();
        ArrayList[] levels = chart.cxl().atjg();
        // Multi-level labels need levels, at least one point and a visible label kind. Otherwise
        // the method ends after RenderRows.
        if (levels == null || levels.Length <= 0 || points.Count <= 0 || axis.__n6f4b6612125fb3a0daecd279() == ChartKind.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        ChartDataPoint2 firstItem = (ChartDataPoint2)firstLevel[0];
        string firstText = TableCellPainter.FormatValue(firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), firstText, 0, style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);

        float levelTop;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            levelTop = outline[0].Y - chart.cxr().axss();
        }
        else
        {
            levelTop = outline[0].Y;
        }

        // The level block starts one gap per level plus one, and a further pcc, left of the
        // possibly shifted axis X.
        left = outline[0].X - gap * (levels.Length + 1) - axis.pcc;
        float axisX = outline[0].X;
        DrawLevel(context, levels, true, axis, style, rowHeight, bounds, gap, axisX, left, levelTop);
    }
}
