/*
 * Draws value-axis labels and tick marks onto a RenderContext2, taking the axis end points from
 * GeometryHelper2.ffp. DrawDataLabels2 spreads labels along the X direction: it maps each value in
 * axis.pcl linearly between the axis minimum and maximum, then calls DrawAxisLine for two passes
 * of tick marks, each with its own length, mode and interval. DrawSeriesLabels stacks labels in
 * evenly sized slots along the Y direction. It then hands off to PaintBranch and, when nested
 * label levels exist, to PaintNestedItems. Both entry points return at once when
 * axis.pda().cxq().artp() is true, and PaintNode takes over completely when the axis position is
 * 2.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Interface.Enums;
using Spire.Presentation.Drawing;
using Spire.Presentation.Diagrams;

internal partial struct LabelLayout3
{
    /// Converts value axis of charts.
    /// <param name="g">The graphics container.</param>
    /// <param name="axis">The value axis.</param>
    internal static void DrawDataLabels2(RenderContext2 g, ValueAxis axis)
    {
        if (axis.pda().cxq().artp())
        {
            return;
        }

        ChartModel2 presentationChart = axis.pda();
        ChartType_Chart chartType = presentationChart.__n4a44dc15364204a80fe80e90();
        presentationChart.cxv();
        PointF[] points = GeometryHelper2.ffp(presentationChart);
        LineDrawer.amim(g, points[0], points[1], axis.pdc());
        TextFormat textFormat = axis.pdf();
        // Only the first point of the first series is read; its format string and flag serve every
        // label when has_converted_mark is set, and a null point leaves them null and false.
        ChartSeries2 datasource = presentationChart.cxp().atji(0);
        DataPoint2 series = datasource.axva().ahyq(0);
        string serios_category = series != null ? series.__ne629fa6598d732768f7c726b() : null;
        bool same = series != null && series.__nb17ef6d19c7a5b1ee83b907c();
        bool has_converted_mark = false;
        // Labels use the point-based format only when the text format flag is set and a first data
        // point exists; otherwise each label goes through FormatAxisValue.
        if (textFormat.__n4e07408562bedb8b60ce05c1() && series != null)
        {
            has_converted_mark = true;
        }

        // convert the value of charts.
        float starY = 0;
        starY = points[0].Y + ScaleTo40Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
        System.Collections.ArrayList values = axis.pcl;

        // When axis.__ne7f6c011776e8db7cd330b54() is true, the bounds and interval are passed
        // through MathUtil.avmy once, before the loop.
        double max = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double min = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double intervalValue = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        for (int i = 0; i < axis.pcl.Count; ++i)
        {
            double rawValue = (double)axis.pcl[i];
            // val is the value shown in the label, while rawValue is kept for the spacing test and
            // the position.
            double val = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmz(rawValue) : rawValue;

            bool visible;
            // A label is drawn only when MathUtil.avna of it and a neighbour has absolute value
            // equal to intervalValue: indices 0 and 1 compare with the next value, later ones with
            // the previous. A lone value is visible because i + 1 >= Count.
            if (i - 1 <= 0)
            {
                visible = i + 1 >= values.Count
                    || System.Math.Abs(MathUtil.avna(rawValue, (double)values[i + 1])) == intervalValue;
            }
            else
            {
                visible = System.Math.Abs(MathUtil.avna(rawValue, (double)values[i - 1])) == intervalValue;
            }
            if (!visible)
            {
                continue;
            }

            // Linear mapping, for example min 0, max 100, axsv() 400 and rawValue 25 give point_x
            // 100. That is 100 px from points[0], or back from points[1] when the reversal flag is
            // set.
            float point_x = (float)((rawValue - min) / (max - min) * presentationChart.cxv().axsv());
            float j;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                j = points[1].X - point_x;
            }
            else
            {
                j = points[0].X + point_x;
            }

            // Orientation 3 suppresses labels only; the tick marks are still drawn by DrawAxisLine
            // after the loop.
            if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)3)
            {
                continue;
            }

            // When ListHelper.vds is true for the chart type, the value is divided by 100 (25
            // becomes 0.25) and a fixed format string replaces the point's one.
            if (ListHelper.vds(chartType))
            {
                val /= 100;
                serios_category = TextLineFormatCollection.b("", 8);
            }

            string str = "";
            if (!axis.__ne7f6c011776e8db7cd330b54())
            {
                // The value is scaled by ten to the integer power read from axis.pcv(), so an
                // exponent of -3 turns 2500 into 2.5.
                val = val * System.Math.Pow(10d, (double)(int)axis.pcv().__n6b86b273ff34fce19d6b804e());
            }
            Color color = textFormat.__n6b86b273ff34fce19d6b804e();

            // Text and color are both derived from the same value and format string, so a format
            // that changes color stays consistent with the text.
            if (has_converted_mark)
            {
                str = TextFormatter2.bavo((object)val, serios_category, same);
                color = TextFormatter2.bavo((object)val, serios_category, color);
            }
            else
            {
                str = FormatAxisValue(axis, (object)val);
                color = TextFormatter2.bavo((object)val, textFormat.__nd4735e3a265e16eee03f5971(), color);
            }

            // The box is centered horizontally on j, with width pcf and height pcg, starting at
            // starY, and is rounded to whole pixels before drawing.
            RectangleF recf = new RectangleF(j - axis.pcf / 2f, starY, axis.pcf, axis.pcg);
            DrawRotatedText(g, System.Drawing.Rectangle.Round(recf), str, textFormat.__nef2d127de37b942baad06145(), textFormat.__n5feceb66ffc86f38d952786c(), color, (Alignment)1, (Alignment)9);
        }

        DrawAxisLine(g, axis);
    }

    private static void DrawAxisLine(RenderContext2 g, ValueAxis axis)
    {
        ChartModel2 presentationChart2 = axis.pda();
        presentationChart2.cxv();

        // No ticks are drawn when both tick modes are 2, or when axis.pdc().avpl() is false.
        if (axis.__n3fdba35f04dc8c462986c992() == (LayoutMode)2
            && axis.__n4523540f1504cd17100c4835() == (LayoutMode)2)
        {
            return;
        }

        if (!axis.pdc().avpl())
        {
            return;
        }

        // The first pass uses marks 40 percent of the label font size long, the second pass 28
        // percent.
        float markLen = ScaleTo40Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
        float markWidth = ScaleTo28Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
        PointF[] markpoint = GeometryHelper2.ffp(presentationChart2);

        bool same = false;
        bool has_converted_mark = false;
        // Mode 0 draws a mark on both sides of the axis line, 1 only toward smaller Y, and 3 only
        // toward larger Y. Any other value, including 2, draws nothing in that pass.
        switch (axis.__n3fdba35f04dc8c462986c992())
        {
            case (LayoutMode)0:
                same = true;
                has_converted_mark = true;
                break;
            case (LayoutMode)1:
                same = true;
                break;
            case (LayoutMode)3:
                has_converted_mark = true;
                break;
        }

        PointF ptstart;
        PointF ptstop;
        // With the reversal flag the walk starts at markpoint[1] and heads to markpoint[0], so
        // step comes out negative and x decreases.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            ptstart = markpoint[1];
            ptstop = markpoint[0];
        }
        else
        {
            ptstart = markpoint[0];
            ptstop = markpoint[1];
        }

        // step is pixels per value unit: for a 400 px axis over 0..100 it is 4. An interval of 20
        // then moves x by 80, giving ticks at 0, 80, 160, 240, 320 and 400 px.
        float step = (float)((ptstop.X - ptstart.X) / (axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.__nb17ef6d19c7a5b1ee83b907c()) - MathUtil.avmy(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()));
        float x = ptstart.X;
        float y = ptstart.Y;

        while (IsOnAxis(x, ptstart.X, ptstop.X))
        {
            if (same)
            {
                LineDrawer.amil(g, x, y - markLen, x, y, axis.pdc());
            }
            if (has_converted_mark)
            {
                LineDrawer.amil(g, x, y, x, y + markLen, axis.pdc());
            }
            x += step * (float)(axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca());
        }

        same = false;
        has_converted_mark = false;
        switch (axis.__n4523540f1504cd17100c4835())
        {
            case (LayoutMode)0:
                same = true;
                has_converted_mark = true;
                break;
            case (LayoutMode)1:
                same = true;
                break;
            case (LayoutMode)3:
                has_converted_mark = true;
                break;
        }

        // The second pass restarts at ptstart and steps by the interval from
        // __n4ec9599fc203d176a301536c instead of the first one.
        x = ptstart.X;
        y = ptstart.Y;

        while (IsOnAxis(x, ptstart.X, ptstop.X))
        {
            if (same)
            {
                LineDrawer.amil(g, x, y - markWidth, x, y, axis.pdc());
            }
            if (has_converted_mark)
            {
                LineDrawer.amil(g, x, y, x, y + markWidth, axis.pdc());
            }
            x += step * (float)(axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c());
        }
    }

    /// <summary>
    /// True when position lies between start and end in either direction, or rounds to the same
    /// whole number as either end; this lets the last tick through despite float drift from
    /// repeated addition.
    /// </summary>
    private static bool IsOnAxis(float position, float start, float end)
    {
        return (start <= position && position <= end)
            || (start >= position && position >= end)
            || System.Math.Round(position) == System.Math.Round(start)
            || System.Math.Round(position) == System.Math.Round(end);
    }

    /// Converts value axis of bar charts.
    /// <param name="g">The graphics container.</param>
    /// <param name="axis">The value axis.</param>
    internal static void DrawSeriesLabels(RenderContext2 g, ValueAxis axis, int max, Rectangle imageR)
    {
        if (axis.pda().cxq().artp())
        {
            return;
        }

        // Axis position 2 is drawn entirely by PaintNode.
        if (axis.__n4e07408562bedb8b60ce05c1() == (AxisPosition)2)
        {
            PaintNode(g, axis);
            return;
        }

        ChartModel2 pres_chart = axis.pda();
        pres_chart.cxv();
        PointF[] points;
        points = GeometryHelper2.ffp(pres_chart);
        GeometryHelper2.ffr(pres_chart);

        double range;
        // range runs from __n4b227777d4dd1fc61c6f884f to the maximum when reversed, else from the
        // minimum, and num converts it to pixels. For example span 0..10, value 4, axsv() 500
        // gives num 200.
        if (pres_chart.cxr().__n2c624232cdd221771294dfbb())
        {
            range = pres_chart.cxr().__nb17ef6d19c7a5b1ee83b907c() - pres_chart.cxr().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            range = pres_chart.cxr().__n4b227777d4dd1fc61c6f884f() - pres_chart.cxr().__nf5ca38f748a1d6eaf726b8a4();
        }

        int num;
        num = (int)(range / (pres_chart.cxr().__nb17ef6d19c7a5b1ee83b907c() - pres_chart.cxr().__nf5ca38f748a1d6eaf726b8a4()) * pres_chart.cxv().axsv());

        // A line the full axsx() height is drawn at points[0].X, and a second one num pixels to
        // the right when num is positive.
        LineDrawer.amil(g, points[0].X, points[0].Y, points[0].X, points[0].Y - pres_chart.cxv().axsx(), axis.pdc());
        if (num > 0)
        {
            LineDrawer.amil(g, points[0].X + num, points[0].Y, points[0].X + num, points[0].Y - pres_chart.cxv().axsx(), axis.pdc());
        }

        if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)2)
        {
            // Orientation 2 moves the label column, and the later nested labels, to the second
            // line.
            points[0].X += num;
        }

        float textlable_w = 0f;
        float markOffset = axis.pdf().rdo();
        Alignment textAlign;
        textAlign = (Alignment)8;
        // The label box is pci wide and ends markOffset pixels left of points[0].X.
        textlable_w = points[0].X - axis.pci - markOffset;
        float factor = 0;
        factor = pres_chart.cxv().axsx() / max;

        TextFormat text_format = axis.pdf();

        ArrayList axis_point_values = axis.pda().cxp().atjh();
        var directionOppsite = false;
        if (text_format.__n4e07408562bedb8b60ce05c1() && axis_point_values.Count > 0)
        {
            directionOppsite = true;
        }

        for (int i = 0; i < max; i++)
        {
            // Each label is centered in its slot: with axsx() 300 and max 3, factor is 100 and the
            // centers are 50, 150 and 250. They are measured down from the top when reversed,
            // otherwise up from points[0].Y.
            double offset = i * factor;
            offset += factor / 2f;

            float textlable_h;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                textlable_h = (float)(points[0].Y - pres_chart.cxv().axsx() + offset) - axis.pch / 2f;
            }
            else
            {
                textlable_h = (float)(points[0].Y - offset) - axis.pch / 2f;
            }

            // Only every nth index is labelled, n being __n535fa30d7e25dd8a49f15367(), and indices
            // past axis.pcl are skipped even though max may be larger.
            if (axis.__n6f4b6612125fb3a0daecd279() == (Orientation)3
                || i % axis.__n535fa30d7e25dd8a49f15367() != 0
                || i >= axis.pcl.Count)
            {
                continue;
            }

            string cat = "";
            Color color = text_format.__n6b86b273ff34fce19d6b804e();
            if (directionOppsite)
            {
                // Indices beyond axis_point_values fall back to an empty format string and false.
                string serios_category = i < axis_point_values.Count
                    ? ((LabelItem)axis_point_values[i]).__nd4735e3a265e16eee03f5971()
                    : "";
                bool same = i < axis_point_values.Count
                    ? ((LabelItem)axis_point_values[i]).__n6b86b273ff34fce19d6b804e()
                    : false;
                cat = TextFormatter2.bavo(axis.pcl[i], serios_category, same);
                color = TextFormatter2.bavo(axis.pcl[i], serios_category, color);
            }
            else
            {
                cat = FormatAxisValue(axis, axis.pcl[i]);
                color = TextFormatter2.bavo(axis.pcl[i], text_format.__nd4735e3a265e16eee03f5971(), color);
            }

            RectangleF rf = new RectangleF(textlable_w, textlable_h, axis.pci, axis.pch);
            DrawRotatedText(g, System.Drawing.Rectangle.Round(rf), cat, text_format.__nef2d127de37b942baad06145(), text_format.__n5feceb66ffc86f38d952786c(), color, textAlign, (Alignment)1);
        }

        PaintBranch(g, axis, num, max);
        pres_chart.cxr().__n2c624232cdd221771294dfbb();
        ArrayList[] nestedItems = pres_chart.cxp().atjl();

        // The nested stage needs nested items, at least one point value, and an orientation other
        // than 3.
        if (nestedItems == null
            || nestedItems.Length <= 0
            || axis_point_values.Count <= 0
            || axis.__n6f4b6612125fb3a0daecd279() == (Orientation)3)
        {
            return;
        }

        IList firstLevel = nestedItems[0];
        // This cast needs the first nested level to be non-empty and to hold LabelItem objects.
        LabelItem firstItem = (LabelItem)firstLevel[0];
        string firstText = TextFormatter2.bavo(firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.vdc(axis.pda().__n0b918943df0962bc7a1824c0(), firstText, 0, text_format.__n5feceb66ffc86f38d952786c(), new SizeF(imageR.Width, imageR.Height), (Alignment)1, (Alignment)1);

        float baseY = 0f;
        // baseY is the top of the axis when reversed, otherwise its bottom, matching where label
        // slot 0 starts above.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            baseY = points[0].Y - pres_chart.cxv().axsx();
        }
        else
        {
            baseY = points[0].Y;
        }

        // Nested labels start further left for each level: with 2 levels, markOffset 5 and pcf 40
        // the column begins 55 px left of points[0].X.
        textlable_w = points[0].X - markOffset * (nestedItems.Length + 1) - axis.pcf;
        float startX = points[0].X;
        PaintNestedItems(g, nestedItems, true, axis, text_format, (double)factor, imageR, markOffset, startX, textlable_w, baseY);
    }
}
