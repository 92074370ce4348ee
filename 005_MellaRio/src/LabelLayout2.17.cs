/*
 * Paints the value and category labels of a chart axis and their tick marks. PaintCell places
 * value labels along a horizontal axis, mapping each number in the scale's value list to an x
 * position between the two axis end points. It then calls DrawCellBorders to draw the major and
 * minor ticks. PaintCellRange splits the vertical axis into equal segments and right-aligns one
 * category label per segment to the left of the axis. It then draws the segment marks and, when
 * grouped categories exist, the outer group labels. When the label font fails a fit check, both
 * painters replace the font on the shared label style with the chart font, and that replacement
 * stays in place for every later label.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws one label per value in scale.arui, centred on its axis position. Values whose gap to a
    /// neighbour differs from the major unit are skipped, so only evenly spaced labels appear.
    /// </summary>
    internal static void PaintCell(RenderContext2 context, AxisScale scale, Rectangle bounds)
    {
        ChartModel chart;
        TokenKind formatKind;
        PointF[] axisPoints;
        LabelStyle labelStyle;
        DataSeries series;
        DataPoint2 firstPoint;
        string numberFormat;
        bool sourceLinked;
        bool useSourceFormat;
        float top;
        float tickLength;
        ArrayList values;
        double maximum;
        double minimum;
        double majorUnit;
        int index;
        double value;
        double displayValue;
        float position;
        string text;
        Color color;
        RectangleF labelBounds;
        bool fontFits;
        double fontSize;
        FontStyle fontStyle;
        string fontName;
        FontMetrics metrics;
        // Key passed to the format lookup to get the number format used when values are shown as
        // percentages.
        int percentFormatKey = 8;

        // Nothing is drawn, not even tick marks, while this chart flag is set.
        if (scale.arvd().alfc().hli())
        {
            return;
        }
        chart = scale.arvd();
        formatKind = chart.__n6b51d431df5d7f141cbececc();
        chart.alfh();
        axisPoints = Geometry.albd(chart);
        scale.arvf().__n5feceb66ffc86f38d952786c(axisPoints[0], axisPoints[1]);
        labelStyle = scale.arvi();
        series = chart.alfb().own(0);
        firstPoint = series.agxm().hju(0);
        // Without a first data point, the format is empty and treated as not linked to source.
        numberFormat = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : "";
        sourceLinked = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
        useSourceFormat = false;
        // Source formatting needs both the style's flag and a data point to take the format from.
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && (firstPoint != null))
        {
            useSourceFormat = true;
        }
        // Labels normally start one major-tick length below the axis line; when aruj is 2 they sit
        // one tick length above the given bounds instead.
        top = axisPoints[0].Y + scale.arvo();
        scale.arux();
        tickLength = scale.arvo();
        if ((scale.aruj == 2))
        {
            top = bounds.Y;
            top -= tickLength;
        }
        values = scale.arui;
        // On a transformed scale, the limits and the unit are passed through arvc, so they are in
        // the same space as the axis positions.
        if (scale.__ne7f6c011776e8db7cd330b54())
        {
            maximum = scale.arvc(scale.__nb17ef6d19c7a5b1ee83b907c());
            minimum = scale.arvc(scale.__nf5ca38f748a1d6eaf726b8a4());
            majorUnit = scale.arvc(scale.__n8527a891e224136950ff32ca());
        }
        else
        {
            maximum = scale.__nb17ef6d19c7a5b1ee83b907c();
            minimum = scale.__nf5ca38f748a1d6eaf726b8a4();
            majorUnit = scale.__n8527a891e224136950ff32ca();
        }
        for (index = 0; index < scale.arui.Count; index++)
        {
            value = (double)scale.arui[index];
            if (scale.__ne7f6c011776e8db7cd330b54())
            {
                displayValue = scale.arux(value);
            }
            else
            {
                displayValue = value;
            }
            // Index 0 and index 1 are compared with the next value, and later indices with the
            // previous one. A value is dropped when the rounded gap is not exactly majorUnit,
            // which hides a clipped first or last value.
            if ((index - 1 <= 0))
            {
                if ((index + 1 < values.Count)
                    && (Math.Abs(ShapeGeometry2.SubtractRounded(value, Convert.ToDouble(values[index + 1]))) != majorUnit))
                {
                    continue;
                }
            }
            else if ((Math.Abs(ShapeGeometry2.SubtractRounded(value, Convert.ToDouble(values[index - 1]))) != majorUnit))
            {
                continue;
            }
            // Linear mapping onto the plot width. For example, min 0, max 100, value 25 and width
            // 400 give 100, so the label is drawn 100 pixels in from the start end.
            position = (float)((value - minimum) / (maximum - minimum) * chart.alfh().aguy());
            // A reversed axis measures from the right end point instead of the left.
            if (scale.__n73475cb40a568e8da8a045ce())
            {
                position = axisPoints[1].X - position;
            }
            else
            {
                position = axisPoints[0].X + position;
            }
            // Labels are hidden, but the loop keeps going so that tick marks are still drawn after
            // it.
            if ((scale.__n6f4b6612125fb3a0daecd279() == ValueKind8.None))
            {
                continue;
            }
            // Percent-style formats get the value divided by 100 and a looked-up percent format.
            // Because numberFormat is overwritten, the change persists for the remaining labels.
            if (AxisLabelLayout.IsIdentifierStart(formatKind))
            {
                displayValue /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", percentFormatKey);
            }
            if (!scale.__ne7f6c011776e8db7cd330b54())
            {
                // On an untransformed scale, the value is multiplied by a power of ten taken from
                // the display unit. For example, an exponent of 3 turns 2.5 into 2500.
                displayValue = displayValue * Math.Pow(10d, (int)scale.arux().__n6b86b273ff34fce19d6b804e());
            }
            color = labelStyle.__n6b86b273ff34fce19d6b804e();
            // Source formatting uses the first data point's format and its link flag; otherwise
            // the scale's own formatter is used, with the style's format supplying the colour.
            if (useSourceFormat)
            {
                text = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), displayValue, numberFormat, sourceLinked);
                color = CellRenderer3.ResolveColor(displayValue, numberFormat, color);
            }
            else
            {
                text = FormatCellValue(scale, displayValue);
                color = CellRenderer3.ResolveColor(displayValue, labelStyle.__nd4735e3a265e16eee03f5971(), color);
            }
            // Each label box is aruc wide and arud high, centred horizontally on the tick
            // position.
            labelBounds = new RectangleF(position - scale.aruc / 2f, top, scale.aruc, scale.arud);
            fontFits = FontFactory.aqzr(labelStyle.__n5feceb66ffc86f38d952786c().Name, labelStyle.__n5feceb66ffc86f38d952786c().Style, text);
            // When the fit check fails, the label style's font is rebuilt with the chart font name
            // at the same size and style.
            if (!fontFits)
            {
                fontSize = labelStyle.__n5feceb66ffc86f38d952786c().Size;
                fontStyle = labelStyle.__n5feceb66ffc86f38d952786c().Style;
                fontName = chart.alfn().Name;
                try
                {
                    labelStyle.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    metrics = FontFactory.aqzr(fontName, fontStyle, false);
                    labelStyle.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, metrics.aaml()));
                }
            }
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Top);
        }
        // Ticks are drawn after the labels, so they are still drawn when the labels are hidden.
        DrawCellBorders(context, scale);
    }
    
    /// <summary>
    /// Draws major ticks, then minor ticks, walking from one axis end to the other. Each tick style
    /// maps to inside, outside or both.
    /// </summary>
    private static void DrawCellBorders(RenderContext2 context, AxisScale scale)
    {
        PointF[] axisPoints;
        PointF start;
        PointF end;
        bool drawInside;
        bool drawOutside;
        float step;
        float position;
        float baseline;
        BorderStyle8 majorStyle;
        BorderStyle8 minorStyle;
        ChartModel chart;

        chart = scale.arvd();
        chart.alfh();
        // Nothing is drawn when both tick styles are None or when the line object reports it
        // cannot draw.
        if ((scale.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
            && (scale.__n4523540f1504cd17100c4835() == BorderStyle8.None))
        {
            return;
        }
        if (!scale.arvf().agyw())
        {
            return;
        }
        axisPoints = Geometry.albd(chart);
        drawInside = false;
        drawOutside = false;
        majorStyle = scale.__n3fdba35f04dc8c462986c992();
        // Cross draws the tick on both sides of the axis; any style other than Cross, Inside or
        // Outside leaves both flags false, so no major ticks are drawn.
        switch (majorStyle)
        {
            case BorderStyle8.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case BorderStyle8.Inside:
                drawInside = true;
                break;
            case BorderStyle8.Outside:
                drawOutside = true;
                break;
        }
        // On a reversed axis the walk starts at the right end point, and the step below becomes
        // negative.
        if (scale.__n73475cb40a568e8da8a045ce())
        {
            start = axisPoints[1];
            end = axisPoints[0];
        }
        else
        {
            start = axisPoints[0];
            end = axisPoints[1];
        }
        // Pixels per axis unit. For example, ends at x 50 and 450 with min 0 and max 100 give a
        // step of 4.
        step = (float)((end.X - start.X) / (scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.__nb17ef6d19c7a5b1ee83b907c()) - scale.arvc(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()));
        position = start.X;
        baseline = start.Y;
        // Continues while the position lies between the ends in either direction, or rounds to
        // either end pixel, so float drift still lets the last tick at the far end be drawn.
        while (((start.X <= position) && (position <= end.X))
            || ((start.X >= position) && (position >= end.X))
            || (Math.Round((double)position) == Math.Round((double)start.X))
            || (Math.Round((double)position) == Math.Round((double)end.X)))
        {
            if (drawInside)
            {
                // Inside ticks run from the baseline up by the major tick length arvo; outside
                // ticks run down by the same length.
                scale.arvf().__n5feceb66ffc86f38d952786c(position, baseline - scale.arvo(), position, baseline);
            }
            if (drawOutside)
            {
                scale.arvf().__n5feceb66ffc86f38d952786c(position, baseline, position, baseline + scale.arvo());
            }
            // Advances by one major unit. With a step of 4 and a unit of 20, ticks fall every 80
            // pixels at 50, 130 and so on up to 450, which is six ticks.
            position += step * (float)(scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.__n8527a891e224136950ff32ca()) : scale.__n8527a891e224136950ff32ca());
        }
        drawInside = false;
        drawOutside = false;
        // The minor pass repeats the walk with its own style, the minor tick length arvp, and the
        // minor unit.
        minorStyle = scale.__n4523540f1504cd17100c4835();
        switch (minorStyle)
        {
            case BorderStyle8.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case BorderStyle8.Inside:
                drawInside = true;
                break;
            case BorderStyle8.Outside:
                drawOutside = true;
                break;
        }
        position = start.X;
        baseline = start.Y;
        while (((start.X <= position) && (position <= end.X))
            || ((start.X >= position) && (position >= end.X))
            || (Math.Round((double)position) == Math.Round((double)start.X))
            || (Math.Round((double)position) == Math.Round((double)end.X)))
        {
            if (drawInside)
            {
                scale.arvf().__n5feceb66ffc86f38d952786c(position, baseline - scale.arvp(), position, baseline);
            }
            if (drawOutside)
            {
                scale.arvf().__n5feceb66ffc86f38d952786c(position, baseline, position, baseline + scale.arvp());
            }
            position += step * (float)(scale.__ne7f6c011776e8db7cd330b54() ? scale.arvc(scale.__n4ec9599fc203d176a301536c()) : scale.__n4ec9599fc203d176a301536c());
        }
    }
    
    /// <summary>
    /// Draws category labels centred in segmentCount equal slices of the plot height, then the
    /// segment marks, then any grouped outer labels.
    /// </summary>
    internal static void PaintCellRange(RenderContext2 context, AxisScale scale, int segmentCount, Rectangle bounds)
    {
        ChartModel chart;
        PointF[] axisPoints;
        double span;
        int offset;
        float left;
        float labelGap;
        TextAlignment alignment;
        float segmentHeight;
        LabelStyle labelStyle;
        ArrayList items;
        bool useItemFormat;
        int index;
        float top;
        double center;
        string text;
        Color color;
        string itemFormat;
        bool itemLinked;
        RectangleF labelBounds;
        bool fontFits;
        double fontSize;
        FontStyle fontStyle;
        string fontName;
        FontMetrics metrics;
        ArrayList[] groups;
        IList firstGroup;
        LabelItem firstItem;
        string firstText;
        float groupTop;

        if (scale.arvd().alfc().hli())
        {
            return;
        }
        // When the position is High, a separate layout draws the labels and this method stops.
        if ((scale.__n4e07408562bedb8b60ce05c1() == LabelPosition2.High))
        {
            DrawAlternateLabels(context, scale);
            return;
        }
        chart = scale.arvd();
        chart.alfh();
        axisPoints = Geometry.albd(chart);
        Geometry.albf(chart);
        // Span from the other axis's minimum (or its maximum when that axis is reversed) to the
        // crossing value.
        if (!chart.alfd().__n73475cb40a568e8da8a045ce())
        {
            span = chart.alfd().__n4b227777d4dd1fc61c6f884f() - chart.alfd().__nf5ca38f748a1d6eaf726b8a4();
        }
        else
        {
            span = chart.alfd().__nb17ef6d19c7a5b1ee83b907c() - chart.alfd().__n4b227777d4dd1fc61c6f884f();
        }
        // Converts the span to pixels. For example, min 0, max 100, crossing 25 and width 400 give
        // an offset of 100.
        offset = (int)(span / (chart.alfd().__nb17ef6d19c7a5b1ee83b907c() - chart.alfd().__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy());
        // A vertical line is drawn where the crossing falls inside the plot.
        if ((offset != 0))
        {
            scale.arvf().__n5feceb66ffc86f38d952786c(axisPoints[0].X + offset, axisPoints[0].Y, axisPoints[0].X + offset, axisPoints[0].Y - chart.alfh().agva());
        }
        // When this chart value is not negative, a line is also drawn on the left axis edge.
        if ((chart.__n6208ef0f7750c111548cf90b() >= 0))
        {
            scale.arvf().__n5feceb66ffc86f38d952786c(axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - chart.alfh().agva());
        }
        // For Low, the axis x moves to the crossing, so labels and group labels are laid out from
        // there.
        if ((scale.__n6f4b6612125fb3a0daecd279() == ValueKind8.Low))
        {
            axisPoints[0].X += offset;
        }
        labelGap = scale.arvi().abkm();
        // Visible labels also leave room for both tick lengths.
        if ((scale.__n6f4b6612125fb3a0daecd279() != ValueKind8.None))
        {
            labelGap += scale.arvo() + scale.arvp();
        }
        alignment = TextAlignment.Right;
        // Labels are aruf wide and right-aligned, ending labelGap left of the axis.
        left = axisPoints[0].X - scale.aruf - labelGap;
        // For example, a height of 300 with 3 segments gives slices of 100.
        segmentHeight = chart.alfh().agva() / segmentCount;
        labelStyle = scale.arvi();
        items = scale.arvd().alfb().owm();
        useItemFormat = false;
        // Per-item formats are used only when the style asks for source formatting and there is at
        // least one item.
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && (items.Count > 0))
        {
            useItemFormat = true;
        }
        for (index = 0; index < segmentCount; index++)
        {
            // The segment centre is measured from the bottom. With 100-pixel slices, index 1 has
            // its centre at 150, so the label top is Y minus 150 minus half the label height.
            center = index * segmentHeight;
            center += segmentHeight / 2f;
            // A reversed axis measures the centre down from the top of the plot instead.
            if (!scale.__n73475cb40a568e8da8a045ce())
            {
                top = (float)(axisPoints[0].Y - center) - scale.arue / 2f;
            }
            else
            {
                top = (float)(axisPoints[0].Y - chart.alfh().agva() + center) - scale.arue / 2f;
            }
            if ((scale.__n6f4b6612125fb3a0daecd279() == ValueKind8.None))
            {
                continue;
            }
            // Only every nth category gets a label, with n from the scale's interval.
            if ((index % scale.__n535fa30d7e25dd8a49f15367() != 0))
            {
                continue;
            }
            // Segments without a matching value get no label.
            if ((index >= scale.arui.Count))
            {
                continue;
            }
            color = labelStyle.__n6b86b273ff34fce19d6b804e();
            if (useItemFormat)
            {
                // Indices past the item list fall back to an empty, unlinked format.
                if ((index < items.Count))
                {
                    itemFormat = ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971();
                    itemLinked = ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e();
                }
                else
                {
                    itemFormat = "";
                    itemLinked = false;
                }
                text = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), scale.arui[index], itemFormat, itemLinked);
                color = CellRenderer3.ResolveColor(scale.arui[index], itemFormat, color);
            }
            else
            {
                text = FormatCellValue(scale, scale.arui[index]);
                color = CellRenderer3.ResolveColor(scale.arui[index], labelStyle.__nd4735e3a265e16eee03f5971(), color);
            }
            // Label box aruf wide and arue high, vertically centred on the segment.
            labelBounds = new RectangleF(left, top, scale.aruf, scale.arue);
            fontFits = FontFactory.aqzr(labelStyle.__n5feceb66ffc86f38d952786c().Name, labelStyle.__n5feceb66ffc86f38d952786c().Style, text);
            if (!fontFits)
            {
                fontSize = labelStyle.__n5feceb66ffc86f38d952786c().Size;
                fontStyle = labelStyle.__n5feceb66ffc86f38d952786c().Style;
                fontName = chart.alfn().Name;
                try
                {
                    labelStyle.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    metrics = FontFactory.aqzr(fontName, fontStyle, false);
                    labelStyle.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, metrics.aaml()));
                }
            }
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
        }
        // Segment marks are drawn at the same crossing offset used above.
        DrawSegment(context, scale, offset, segmentCount);
        chart.alfd().__n73475cb40a568e8da8a045ce();
        groups = chart.alfb().owq();
        // Group labels need at least one group, at least one item and visible labels.
        if ((groups == null) || (groups.Length <= 0) || (items.Count <= 0)
            || (scale.__n6f4b6612125fb3a0daecd279() == ValueKind8.None))
        {
            return;
        }
        firstGroup = groups[0];
        firstItem = (LabelItem)firstGroup[0];
        firstText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer3.ague(scale.arvd().__n5feceb66ffc86f38d952786c(), firstText, 0, labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
        // Group labels start at the top of the plot on a reversed axis, otherwise at the bottom.
        if (scale.__n73475cb40a568e8da8a045ce())
        {
            groupTop = axisPoints[0].Y - chart.alfh().agva();
        }
        else
        {
            groupTop = axisPoints[0].Y;
        }
        // Leaves one label gap per group level plus one, and room for the label width, left of the
        // axis.
        left = axisPoints[0].X - labelGap * (groups.Length + 1) - scale.aruc;
        DrawLabels(context, groups, true, scale, labelStyle, (double)segmentHeight, bounds, labelGap, axisPoints[0].X, left, groupTop);
    }
}
