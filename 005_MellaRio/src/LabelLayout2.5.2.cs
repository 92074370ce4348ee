/*
 * Draws a vertical category axis: the axis line, row labels, tick marks, bands between ticks, and
 * stacked columns of group labels for multi-level categories. DrawRowItems sets up all layout
 * values and hands date scales to PaintRows. For other scales it splits the bounds height into
 * equal slots. Each slot gets a label, and every tick-interval-th slot gets a tick and a band.
 * When the layout holds groups, DrawColumns draws one label column per group level. Each column
 * starts at the same edge as the rows. DrawNodeLinks adds a separator line at the boundary of each
 * child span.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws tick lines across a horizontal run from start to end at height axisPosition. Minus
    /// ticks point toward smaller y and plus ticks toward larger y. Inside and Outside each pick
    /// one side, opposite flips it, and a crossed child flips the choice again. The spacing is one
    /// major unit in pixels: with major unit 10, range 0 to 50 and a 200-pixel span, the step is 40
    /// and ticks fall at 0, 40, … 200.
    /// </summary>
    private static void DrawSegments(RenderContext context, ValueRange range, bool opposite, float axisPosition, float start, float end, Rectangle bounds)
    {
        ValueRange child;
        var drawMinus = false;
        var drawPlus = false;
        float step;
        float current;
        LabelPosition4 tickMark;
        // With no tick mark style nothing is drawn, and ResolveChildItem is never called.
        if (range.GetTickMark() == LabelPosition4.None)
        {
            return;
        }
        child = ResolveChildItem(range);
        tickMark = range.GetTickMark();
        switch (tickMark)
        {
            case LabelPosition4.Cross:
                drawMinus = true;
                drawPlus = true;
                break;

            case LabelPosition4.Inside:
                drawMinus = true;
                if (opposite)
                {
                    drawMinus = false;
                    drawPlus = true;
                }
                if (child.IsCrossed)
                {
                    if (opposite)
                    {
                        drawMinus = true;
                        drawPlus = false;
                    }
                    else
                    {
                        drawMinus = false;
                        drawPlus = true;
                    }
                }
                break;

            case LabelPosition4.Outside:
                drawPlus = true;
                if (opposite)
                {
                    drawPlus = false;
                    drawMinus = true;
                }
                if (child.IsCrossed)
                {
                    if (opposite)
                    {
                        drawMinus = false;
                        drawPlus = true;
                    }
                    else
                    {
                        drawMinus = true;
                        drawPlus = false;
                    }
                }
                break;
        }
        step = (float)(range.GetMajorUnit() / (range.GetMaximum() - range.GetMinimum()) * (end - start));
        // Reverse order walks from end back toward start, so tick positions are measured from the
        // opposite end.
        if (range.GetReverseOrder())
        {
            current = end;
            step = -step;
        }
        else
        {
            current = start;
        }
        // The do-while always draws the first tick. The loop stops on a zero step, which would
        // otherwise repeat forever, or once the position leaves the start to end range.
        do
        {
            if (drawMinus)
            {
                PenFactory.DrawLine(context, current, axisPosition, current, axisPosition - range.GetTickLength(), range.GetLinePen());
            }
            if (drawPlus)
            {
                PenFactory.DrawLine(context, current, axisPosition, current, axisPosition + range.GetTickLength(), range.GetLinePen());
            }
            current += step;
        }
        while (step != 0 && start <= current && current <= end);
    }

    /// <summary>
    /// Lays out and draws itemCount category rows between bounds.Y and bounds.Bottom. A label slot
    /// whose index is at or past Values.Count gets its tick and band but no label. An empty bounds
    /// draws nothing.
    /// </summary>
    internal static void DrawRowItems(RenderContext context, ValueRange range, bool opposite, float axisPosition, Rectangle bounds, int itemCount)
    {
        ChartModel2 chart;
        float textLeft;
        float anchorX;
        float labelOffset;
        float halfHeight;
        TextAlignment alignment;
        float labelExtent;
        int slotCount;
        double slotHeight;
        TextStyle style;
        ArrayList items;
        ArrayList[] groups;
        bool useItemFormats;
        if (MathHelper2.IsEmpty(bounds))
        {
            return;
        }
        if (range.GetScaleKind() == ScaleKind2.Date)
        {
            PaintRows(context, range, opposite, axisPosition, bounds);
            return;
        }
        PenFactory.DrawLine(context, axisPosition, bounds.Y, axisPosition, bounds.Bottom, range.GetLinePen());
        chart = range.GetChartModel();
        textLeft = 0f;
        anchorX = 0f;
        // Labels sit this far from the axis or plot edge: label offset plus tick length plus text
        // padding.
        labelOffset = range.GetLabelOffset() + range.GetTickLength() + range.GetTextStyle().GetPadding();
        halfHeight = range.MaxLabelHeight / 2f;
        alignment = TextAlignment.Right;
        labelExtent = 0f;
        if (range.GetTextStyle().GetRotation() == 0)
        {
            labelExtent = range.MaxLabelHeight;
        }
        else if (Math.Abs(range.GetTextStyle().GetRotation()) == 90)
        {
            labelExtent = range.MaxLabelWidth;
        }
        // A label taller than one and a half font lines is centred rather than right-aligned. Here
        // "taller" means its height when unrotated, or its width when turned 90 degrees either
        // way.
        if (labelExtent > range.GetTextStyle().GetFont().Height * 1.5f)
        {
            alignment = TextAlignment.Center;
        }
        // Placement 1 puts labels left of the plot bounds and placement 2 puts them right of the
        // bounds, left-aligned. Placement 3 puts them beside the axis line, on the side chosen by
        // opposite. Placement 0 draws no labels or group columns.
        if (range.Placement == 1)
        {
            textLeft = bounds.X - range.CellWidth - labelOffset;
            anchorX = bounds.X - labelOffset;
        }
        else if (range.Placement == 2)
        {
            textLeft = bounds.Right + labelOffset;
            anchorX = bounds.Right + labelOffset;
            alignment = TextAlignment.Left;
        }
        else if (range.Placement == 3)
        {
            if (opposite)
            {
                textLeft = axisPosition + labelOffset;
                anchorX = axisPosition + labelOffset;
                alignment = TextAlignment.Left;
            }
            else
            {
                textLeft = axisPosition - labelOffset - range.CellWidth;
                anchorX = axisPosition - labelOffset;
            }
        }
        // In between-ticks mode each item owns a full slot. Otherwise items sit on ticks, so n
        // items need n-1 gaps. With 300 pixels and 4 items that gives 75-pixel slots in the first
        // case and 100-pixel slots in the second. A single item still gets one slot, which avoids
        // dividing by zero.
        if (range.GetLabelsBetween() || chart.IsBetweenTicks())
        {
            slotCount = itemCount;
        }
        else
        {
            slotCount = itemCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        slotHeight = (double)bounds.Height / slotCount;
        style = range.GetTextStyle();
        if (range.GetAxisGroup() == 0)
        {
            items = chart.GetLayout().GetPrimaryItems();
            groups = chart.GetLayout().GetPrimaryGroups();
        }
        else
        {
            items = chart.GetLayout().GetSecondaryItems();
            groups = chart.GetLayout().GetSecondaryGroups();
        }
        useItemFormats = false;
        // Per-item number formats are used only when the style asks for them and the axis group
        // has items.
        if (style.GetUseItemFormats() && items.Count > 0)
        {
            useItemFormats = true;
        }
        for (var index = 0; index < itemCount; index++)
        {
            // slotEnd is the far edge of the slot, pushed on by half a slot in between mode.
            // Adding back one slotHeight then gives the label position. Take 300 pixels, 4 items
            // and between mode: slotHeight is 75, and index 0 gives slotEnd 112.5. Its label then
            // lands 37.5 above the bottom, mid-slot, while its tick lands 75 above the bottom.
            var slotEnd = (index + 1) * slotHeight;
            if (range.GetLabelsBetween() || range.GetChartModel().IsBetweenTicks())
            {
                slotEnd += slotHeight / 2d;
            }
            float tickY;
            float textY;
            float anchorY;
            if (range.GetReverseOrder())
            {
                tickY = (float)(bounds.Y + (index + 1) * slotHeight);
                textY = (float)(bounds.Y + slotEnd - slotHeight);
                anchorY = (float)(bounds.Y + slotEnd - slotHeight);
            }
            else
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * slotHeight);
                textY = (float)(bounds.Y + bounds.Height - slotEnd + slotHeight);
                anchorY = (float)(bounds.Y + bounds.Height - slotEnd + slotHeight);
            }
            // Only every label-interval-th item is labelled. The index must also fall inside
            // Values.
            if (range.Placement != 0 && index % range.GetLabelInterval() == 0 && index < range.Values.Count)
            {
                var text = "";
                var color = style.GetColor();
                if (useItemFormats)
                {
                    // When an index has no matching item, the text is formatted with an empty
                    // format code and no source link.
                    var formatCode = index < items.Count ? ((SeriesItem)items[index]).GetFormatCode() : "";
                    var sourceLinked = index < items.Count ? ((SeriesItem)items[index]).GetIsSourceLinked() : false;
                    text = TextFormatter.Format(range.GetChartModel().GetNumberFormat(), range.Values[index], formatCode, sourceLinked);
                    color = TextFormatter.Format(range.Values[index], formatCode, color);
                }
                else
                {
                    text = FormatCellText(range, range.Values[index]);
                    color = TextFormatter.Format(range.Values[index], style.GetFormatCode(), color);
                }
                var textBounds = new RectangleF(textLeft, textY - halfHeight, range.CellWidth, range.CellHeight);
                // Upright or 90-degree text is drawn into a fixed cell box. Any other angle is
                // drawn around the anchor point, sized by the largest label.
                if (style.GetRotation() == 0 || style.GetRotation() == 90)
                {
                    DrawRotatedString(context, Rectangle.Round(textBounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(anchorX, anchorY), new SizeF(range.MaxLabelWidth, range.MaxLabelHeight), style.GetRotation(), style.GetFont(), color, range.GetTextOptions());
                }
            }
            // Before the first slot's own tick, an extra tick goes at the starting edge: the
            // bottom, or the top when reversed.
            if (index == 0)
            {
                float firstTick = range.GetReverseOrder() ? bounds.Y : bounds.Bottom;
                if (firstTick >= bounds.Y && firstTick <= bounds.Y + bounds.Height)
                {
                    LayoutSegments(context, range, opposite, axisPosition, firstTick);
                }
                // A band is placed half a tick interval beyond its tick. It is drawn only if it
                // stays inside the bounds.
                var firstBand = firstTick;
                if (range.GetReverseOrder())
                {
                    firstBand -= (float)(slotHeight * range.GetTickInterval() / 2d);
                }
                else
                {
                    firstBand += (float)(slotHeight * range.GetTickInterval() / 2d);
                }
                if (firstBand >= bounds.Y && firstBand <= bounds.Y + bounds.Height)
                {
                    PaintRowBand(context, range, opposite, axisPosition, firstBand, bounds);
                }
            }
            // After every tick-interval-th item comes a tick at the slot's far edge. Its band
            // falls halfway back toward the previous tick. With interval 1 and 75-pixel slots, the
            // first tick is 75 above the bottom and its band is 37.5 above the bottom.
            if ((index + 1) % range.GetTickInterval() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    LayoutSegments(context, range, opposite, axisPosition, tickY);
                }
                var band = tickY;
                if (range.GetReverseOrder())
                {
                    band -= (float)(slotHeight * range.GetTickInterval() / 2d);
                }
                else
                {
                    band += (float)(slotHeight * range.GetTickInterval() / 2d);
                }
                if (band >= bounds.Y && band <= bounds.Y + bounds.Height)
                {
                    PaintRowBand(context, range, opposite, axisPosition, band, bounds);
                }
            }
        }
        // Group columns sit beyond the row labels. The offset grows with the number of group
        // levels, and each level adds one more labelOffset of room.
        if (groups != null && groups.Length > 0 && items.Count > 0 && range.Placement != 0)
        {
            var groupOffset = labelOffset * (groups.Length + 1);
            var forward = false;
            float lineStart = bounds.X;
            // forward means the text starts at columnX and later columns move to larger x.
            // Otherwise the text ends at columnX and later columns move to smaller x.
            if (range.Placement == 1)
            {
                textLeft = bounds.X - range.MaxLabelWidth - groupOffset;
                forward = true;
                lineStart = bounds.X;
            }
            else if (range.Placement == 2)
            {
                textLeft = bounds.Right + groupOffset + range.MaxLabelWidth;
                forward = false;
                lineStart = bounds.Right;
            }
            else if (range.Placement == 3)
            {
                if (opposite)
                {
                    textLeft = axisPosition + groupOffset + range.MaxLabelWidth;
                    forward = false;
                }
                else
                {
                    textLeft = axisPosition - groupOffset - range.MaxLabelWidth;
                    forward = true;
                }
                lineStart = axisPosition;
            }
            float top = range.GetReverseOrder() ? bounds.Y : bounds.Bottom;
            DrawColumns(context, groups, forward, range, style, slotHeight, bounds, labelOffset, lineStart, textLeft, top);
        }
    }

    /// <summary>
    /// Draws one column per group level. Inside a column, each item covers the slots counted by
    /// CountNestedItems, stacked from the starting edge. Each item's label is drawn at 90 degrees
    /// and centred on its span, with a separator line drawn at the span's start. For an item
    /// covering 3 slots of 75 pixels, not reversed, the span is 225 pixels tall and the label is
    /// centred 112.5 above the bottom.
    /// </summary>
    private static void DrawColumns(RenderContext context, ArrayList[] groups, bool forward, ValueRange range, TextStyle style, double unitHeight, Rectangle bounds, float spacing, float lineStart, float columnX, float top)
    {
        var startY = top;
        for (var i = 0; i < groups.Length; i++)
        {
            var size = new Size(0, 0);
            IList items = groups[i];
            for (var j = 0; j < items.Count; j++)
            {
                var item = (SeriesItem)items[j];
                var count = CountNestedItems(item);
                var height = (float)(count * unitHeight);
                var text = TextFormatter.Format(range.GetChartModel().GetNumberFormat(), item.GetValue(), item.GetFormatCode(), item.GetIsSourceLinked());
                RenderContext measureContext = range.GetChartModel().GetRenderContext();
                // Text is measured with the chart model's own render context, not the one being
                // drawn on.
                size = TextMeasurer.Measure(measureContext, text, 90, style.GetFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
                var textX = forward ? columnX : columnX - size.Width;
                float textY;
                if (range.GetReverseOrder())
                {
                    textY = top + height / 2f - size.Height / 2;
                }
                else
                {
                    textY = top - height / 2f - size.Height / 2;
                }
                var textBounds = new RectangleF(textX, textY, size.Width, size.Height);
                DrawRotatedString(context, Rectangle.Round(textBounds), text, 90, style.GetFont(), style.GetColor(), TextAlignment.Center, TextAlignment.Bottom);
                PenFactory.DrawLine(context, lineStart, top, columnX, top, range.GetLinePen());
                // Child boundary lines are drawn only when tick labels are shown. They reach past
                // this column's text by one spacing.
                if (range.GetTickLabelPosition() != LabelPosition4.None && item.GetChildren() != null)
                {
                    var childX = forward ? columnX + (spacing + size.Width) : columnX - (spacing + size.Width);
                    DrawNodeLinks(context, item.GetChildren(), lineStart, childX, top, range, unitHeight);
                }
                if (range.GetReverseOrder())
                {
                    top += height;
                }
                else
                {
                    top -= height;
                }
            }
            // Closes the column with a line at the far edge of its last item. top then returns to
            // the starting edge for the next level.
            PenFactory.DrawLine(context, lineStart, top, columnX, top, range.GetLinePen());
            top = startY;
            // The next column's position uses the width of this group's last measured label. An
            // empty group leaves that width at zero.
            columnX = forward ? columnX + size.Width + spacing : columnX - size.Width - spacing;
        }
    }

    /// <summary>
    /// Draws one line per child, at the far edge of that child's span. Spans build up from y, so
    /// the lines mark where each child ends. For children of 2 and 1 slots at 75 pixels, not
    /// reversed, lines fall 150 and 225 above y.
    /// </summary>
    private static void DrawNodeLinks(RenderContext context, NodeList2 nodes, float startX, float endX, float y, ValueRange range, double unitHeight)
    {
        var position = y;
        for (var i = 0; i < nodes.Count; i++)
        {
            var item = (SeriesItem)nodes.GetItem(i);
            var count = CountNestedItems(item);
            var height = (float)(count * unitHeight);
            if (range.GetReverseOrder())
            {
                position += height;
            }
            else
            {
                position -= height;
            }
            PenFactory.DrawLine(context, startX, position, endX, position, range.GetLinePen());
        }
    }
}
