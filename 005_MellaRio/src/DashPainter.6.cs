/*
 * Draws one axis of a chart: tick marks along a span, a label for each category slot, and rows of
 * grouped labels with separator lines. PaintTreeLevel is the entry point. When the axis
 * orientation is Orientation3.Vertical it hands off to PaintColumn. Otherwise it draws the axis
 * line at x = position and splits bounds.Height into equal slots of height step. It then draws
 * each label, calls DrawDashes and PaintSegment at interval boundaries, and passes the grouped
 * levels to PaintLabelRows, which calls PaintCells for each item's nodes. Every method runs upward
 * from the bottom by default, and downward from the top when axis.__n2c624232cdd221771294dfbb() is
 * true.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
    /// <summary>
    /// Draws ticks from start to end at the fixed coordinate position. The outward stroke runs from
    /// position to position minus axis.oqh(), and the inward stroke to position plus the same
    /// length. The tick mark mode, the reversed flag and format.opf decide which strokes are drawn.
    /// </summary>
    private static void PaintTrack(
        RenderContext context,
        ValueAxis axis,
        bool reversed,
        float position,
        float start,
        float end,
        Rectangle bounds)
    {
        // A mode of None draws nothing. The same mode is read again below for the switch.
        if (axis.__n4523540f1504cd17100c4835() == Alignment3.None)
        {
            return;
        }
        ValueAxis format = ResolveCellFormat(axis);
        // Both flags start false, so a mode not listed in the switch still runs the loop but draws
        // nothing.
        bool drawOutside = false;
        bool drawInside = false;
        Alignment3 tickMark = axis.__n4523540f1504cd17100c4835();
        switch (tickMark)
        {
            case Alignment3.Cross:
                drawOutside = true;
                drawInside = true;
                break;
            // Outside draws outward, and reversed turns that inward. With format.opf set, the
            // result is inward when not reversed and outward when reversed, the opposite of the
            // plain rule.
            case Alignment3.Outside:
                drawOutside = true;
                if (reversed)
                {
                    drawOutside = false;
                    drawInside = true;
                }
                if (format.opf)
                {
                    if (!reversed)
                    {
                        drawOutside = false;
                        drawInside = true;
                    }
                    else
                    {
                        drawOutside = true;
                        drawInside = false;
                    }
                }
                break;
            // Inside mirrors Outside: inward by default and outward when reversed. With format.opf
            // set, the result is swapped again.
            case Alignment3.Inside:
                drawInside = true;
                if (reversed)
                {
                    drawInside = false;
                    drawOutside = true;
                }
                if (format.opf)
                {
                    if (reversed)
                    {
                        drawOutside = false;
                        drawInside = true;
                    }
                    else
                    {
                        drawOutside = true;
                        drawInside = false;
                    }
                }
                break;
        }
        // Example: 10 / (50 - 0) * 200 gives a step of 40 over a 200-unit span, so ticks fall at
        // start, start + 40, and so on up to end.
        float step = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
        float first;
        // When the flag is set the ticks start at end and the step is negated, so the start..end
        // loop condition still bounds them.
        if (!axis.__n2c624232cdd221771294dfbb())
        {
            first = start;
        }
        else
        {
            first = end;
            step = -step;
        }
        float current = first;
        // The do-while always draws the first tick. A zero step ends after that one pass instead
        // of looping forever.
        do
        {
            if (drawOutside)
            {
                StrokeDrawer.DrawLineSegment(context, current, position, current, position - axis.oqh(), axis.oqa());
            }
            if (drawInside)
            {
                StrokeDrawer.DrawLineSegment(context, current, position, current, position + axis.oqh(), axis.oqa());
            }
            current += step;
        }
        while (step != 0f && start <= current && current <= end);
    }

    internal static void PaintTreeLevel(
        RenderContext context,
        ValueAxis axis,
        bool reversed,
        float position,
        Rectangle bounds,
        int count)
    {
        if (MathUtil.awzw(bounds))
        {
            return;
        }
        // Vertical orientation is handled entirely by PaintColumn.
        if (axis.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            PaintColumn(context, axis, reversed, position, bounds);
            return;
        }
        StrokeDrawer.DrawLineSegment(context, position, bounds.Y, position, bounds.Bottom, axis.oqa());
        ChartModel model = axis.opx();
        float textX = 0f;
        float clipX = 0f;
        // offset is the gap between the axis line and the label text. It is reused for every
        // label, and the grouped rows use offset times (levels + 1).
        float offset = axis.__nef2d127de37b942baad06145() + axis.oqh() + axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        float halfHeight = axis.oox / 2f;
        TextAlignment alignment = TextAlignment.Right;
        float labelExtent = 0f;
        // At 0 degrees the label extent is axis.oox, at plus or minus 90 it is axis.oow, and at
        // any other angle it is 0, so alignment stays Right. Example: an extent of 30 against a
        // style height of 12 passes the 18 threshold, so labels are centred.
        if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
        {
            labelExtent = axis.oox;
        }
        else if (Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90)
        {
            labelExtent = axis.oow;
        }
        if (labelExtent > axis.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b().Height * 1.5f)
        {
            alignment = TextAlignment.Center;
        }
        // axis.opd places the labels. A value of 1 puts them left of bounds, shifted back by the
        // box width axis.ooz. A value of 2 puts them right of bounds, left-aligned. A value of 3
        // puts them beside the axis line, on the side chosen by reversed. Any other value leaves
        // textX and clipX at 0.
        switch (axis.opd)
        {
            case 1:
                textX = bounds.X - axis.ooz - offset;
                clipX = bounds.X - offset;
                break;
            case 2:
                textX = bounds.Right + offset;
                clipX = bounds.Right + offset;
                alignment = TextAlignment.Left;
                break;
            case 3:
                if (reversed)
                {
                    textX = position + offset;
                    clipX = position + offset;
                    alignment = TextAlignment.Left;
                }
                else
                {
                    textX = position - offset - axis.ooz;
                    clipX = position - offset;
                }
                break;
        }
        // When either flag is set there are count slots, and labels get the half-slot shift
        // applied below. Otherwise there are count - 1 slots, kept at least 1 so a single category
        // does not divide by zero. Example: height 200 and count 5 give a step of 40 or 50.
        int divisions;
        if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        double step = (double)bounds.Height / (double)divisions;
        CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
        ArrayList labels;
        ArrayList[] levels;
        // A nonzero axis.opy() selects the second pair of label list and level array from
        // model.agbb().
        if ((int)axis.opy() != 0)
        {
            labels = model.agbb().aqqk();
            levels = model.agbb().aqql();
        }
        else
        {
            labels = model.agbb().aqqi();
            levels = model.agbb().aqqm();
        }
        bool useLabels = false;
        // Stored labels are used only when the style flag is set and the list is non-empty.
        // Otherwise each value goes through FormatCellValue.
        if (style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
        {
            useLabels = true;
        }
        for (int index = 0; index < count; index++)
        {
            // center is the slot's far edge, shifted by half a slot under the same flags that
            // chose the slot count. Example: step 40 and index 0 give 40, or 60 with the shift.
            double center = (index + 1) * step;
            if (axis.__n5feceb66ffc86f38d952786c() || axis.opx().__ne29c9c180c6279b0b02abd6a())
            {
                center += step / 2d;
            }
            float tickY;
            float textY;
            float clipY;
            // tickY is the slot's end boundary, and textY sits one step back from center. Example:
            // bottom 300, step 40, index 1, no shift gives tickY 220 and textY 260.
            if (!axis.__n2c624232cdd221771294dfbb())
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
                textY = (float)(bounds.Y + bounds.Height - center + step);
                clipY = (float)(bounds.Y + bounds.Height - center + step);
            }
            else
            {
                tickY = (float)(bounds.Y + (index + 1) * step);
                textY = (float)(bounds.Y + center - step);
                clipY = (float)(bounds.Y + center - step);
            }
            // A label is drawn only when placement is nonzero, the index falls on the label
            // interval, and axis.opc holds a value. With an interval of 2, labels go on indices 0,
            // 2, 4 and so on.
            if (axis.opd != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0 && index < axis.opc.Count)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useLabels)
                {
                    string numberFormat;
                    // Indices past the stored list fall back to an empty format and an unlinked
                    // flag instead of reading beyond the list.
                    if (index < labels.Count)
                    {
                        numberFormat = ((LabelItem2)labels[index]).__nd4735e3a265e16eee03f5971();
                    }
                    else
                    {
                        numberFormat = "";
                    }
                    bool linked;
                    if (index < labels.Count)
                    {
                        linked = ((LabelItem2)labels[index]).__n6b86b273ff34fce19d6b804e();
                    }
                    else
                    {
                        linked = false;
                    }
                    text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), axis.opc[index], numberFormat, linked);
                    // The colour overload of TextFormatter.azyd starts from the style colour and
                    // may replace it based on the value and format.
                    color = TextFormatter.azyd(axis.opc[index], numberFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.opc[index]);
                    color = TextFormatter.azyd(axis.opc[index], style.__nd4735e3a265e16eee03f5971(), color);
                }
                // The box is centred on textY by subtracting half of axis.oox. Its width is
                // axis.ooz and its height is axis.ooy.
                RectangleF textBounds = new RectangleF(textX, textY - halfHeight, axis.ooz, axis.ooy);
                // Only 0 and 90 degrees use the fixed box. Every other angle, -90 included, goes
                // to DrawClippedText anchored at clipX, clipY.
                if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90)
                {
                    DrawRotatedText(context, Rectangle.Round(textBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, TextAlignment.Center);
                }
                else
                {
                    DrawClippedText(context, text, new PointF(clipX, clipY), new SizeF(axis.oow, axis.oox), style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, axis.opq());
                }
            }
            // tickY marks only each slot's far end, so the first slot also gets a dash at the
            // starting edge.
            if (index == 0)
            {
                float edge;
                if (!axis.__n2c624232cdd221771294dfbb())
                {
                    edge = bounds.Bottom;
                }
                else
                {
                    edge = bounds.Y;
                }
                if (edge >= bounds.Y && edge <= bounds.Y + bounds.Height)
                {
                    DrawDashes(context, axis, reversed, position, edge);
                }
                // The segment lies half an interval inward, where the interval is
                // axis.__nb7a56873cd771f2c446d369b() slots. Example: step 40 and interval 2 move
                // it 40 units.
                float segment = edge;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    segment -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    segment += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                // This range check and the one before it keep both marks inside bounds.
                if (segment >= bounds.Y && segment <= bounds.Y + bounds.Height)
                {
                    PaintSegment(context, axis, reversed, position, segment, bounds);
                }
            }
            // Every interval-th slot end gets a dash and a segment half an interval beyond it.
            // Example: an interval of 3 marks indices 2, 5 and 8.
            if ((index + 1) % axis.__nb7a56873cd771f2c446d369b() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    DrawDashes(context, axis, reversed, position, tickY);
                }
                float segment = tickY;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    segment -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    segment += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (segment >= bounds.Y && segment <= bounds.Y + bounds.Height)
                {
                    PaintSegment(context, axis, reversed, position, segment, bounds);
                }
            }
        }
        // Grouped rows need levels, at least one label, and a nonzero placement.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.opd == 0)
        {
            return;
        }
        // textX starts at the outermost row, past every level plus axis.oow. PaintLabelRows then
        // steps it back toward the axis line. mirrored marks the cases where rows start on the
        // left.
        float levelOffset = offset * (levels.Length + 1);
        bool mirrored = false;
        float lineStart = bounds.X;
        switch (axis.opd)
        {
            case 1:
                textX = bounds.X - axis.oow - levelOffset;
                mirrored = true;
                lineStart = bounds.X;
                break;
            case 2:
                textX = bounds.Right + levelOffset + axis.oow;
                mirrored = false;
                lineStart = bounds.Right;
                break;
            case 3:
                if (reversed)
                {
                    textX = position + levelOffset + axis.oow;
                    mirrored = false;
                }
                else
                {
                    textX = position - levelOffset - axis.oow;
                    mirrored = true;
                }
                lineStart = position;
                break;
        }
        // Rows begin at the same edge the slots count from.
        float lineY;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            lineY = bounds.Y;
        }
        else
        {
            lineY = bounds.Bottom;
        }
        PaintLabelRows(context, levels, mirrored, axis, style, step, bounds, offset, lineStart, textX, lineY);
    }

    /// <summary>
    /// Works through each level's items along the axis. Each item spans its leaf count times step,
    /// and its text is measured at 90 degrees and drawn centred on that span. A separator from
    /// lineStart to textX marks where each item starts. After each level a closing separator is
    /// drawn, lineY is reset, and textX moves by the last measured width plus spacing.
    /// </summary>
    private static void PaintLabelRows(
        RenderContext context,
        ArrayList[] levels,
        bool mirrored,
        ValueAxis axis,
        CellStyle5 style,
        double step,
        Rectangle bounds,
        float spacing,
        float lineStart,
        float textX,
        float lineY)
    {
        float startY = lineY;
        for (int level = 0; level < levels.Length; level++)
        {
            Size size = new Size(0, 0);
            IList items = levels[level];
            for (int index = 0; index < items.Count; index++)
            {
                LabelItem2 item = (LabelItem2)items[index];
                int leafCount = CountLeafNodes(item);
                // Example: 3 leaves at a step of 40 span 120 units, so the text centres 60 units
                // from lineY.
                float extent = (float)(leafCount * step);
                string text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                RenderContext measureContext = axis.opx().__n5feceb66ffc86f38d952786c();
                Size area = bounds.Size;
                size = TextMeasurer.mkb(measureContext, text, 90, style.__n19581e27de7ced00ff1ce50b(), new SizeF(area.Width, area.Height), TextAlignment.Center, TextAlignment.Center);
                float left;
                if (mirrored)
                {
                    left = textX;
                }
                else
                {
                    left = textX - size.Width;
                }
                float top;
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    // Subtracting half the measured height centres the box on the middle of the
                    // span. That half height uses integer division.
                    top = lineY + extent / 2f - size.Height / 2;
                }
                else
                {
                    top = lineY - extent / 2f - size.Height / 2;
                }
                RectangleF textBounds = new RectangleF(left, top, size.Width, size.Height);
                DrawRotatedText(context, Rectangle.Round(textBounds), text, 90, style.__n19581e27de7ced00ff1ce50b(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Middle);
                StrokeDrawer.DrawLineSegment(context, lineStart, lineY, textX, lineY, axis.oqa());
                // Node lines are drawn only when the second alignment is not None and the item's
                // node list is non-null. They end one text width plus spacing past textX, on the
                // side the row steps toward.
                if (axis.__n3fdba35f04dc8c462986c992() != Alignment3.None && item.__nef2d127de37b942baad06145() != null)
                {
                    float cellX;
                    if (mirrored)
                    {
                        cellX = textX + (spacing + size.Width);
                    }
                    else
                    {
                        cellX = textX - (spacing + size.Width);
                    }
                    PaintCells(context, item.__nef2d127de37b942baad06145(), lineStart, cellX, lineY, axis, step);
                }
                // Moves lineY to the next item's starting boundary.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    lineY += extent;
                }
                else
                {
                    lineY -= extent;
                }
            }
            // Closing separator after the level's last item.
            StrokeDrawer.DrawLineSegment(context, lineStart, lineY, textX, lineY, axis.oqa());
            lineY = startY;
            // size comes from the level's last item. An empty level leaves it at 0, so textX moves
            // by spacing alone.
            if (mirrored)
            {
                textX = textX + size.Width + spacing;
            }
            else
            {
                textX = textX - size.Width - spacing;
            }
        }
    }

    /// <summary>
    /// Draws a separator from lineStart to lineEnd after each node, moving y by that node's leaf
    /// count times step. No line is drawn at startY itself. Example: leaf counts 2 and 1 with step
    /// 40 from y 300, not flipped, give lines at 220 and 180.
    /// </summary>
    private static void PaintCells(
        RenderContext context,
        NodeList2 nodes,
        float lineStart,
        float lineEnd,
        float startY,
        ValueAxis axis,
        double step)
    {
        float y = startY;
        for (int index = 0; index < nodes.Count; index++)
        {
            LabelItem2 node = (LabelItem2)nodes.__n5feceb66ffc86f38d952786c(index);
            int leafCount = CountLeafNodes(node);
            float extent = (float)(leafCount * step);
            if (axis.__n2c624232cdd221771294dfbb())
            {
                y += extent;
            }
            else
            {
                y -= extent;
            }
            StrokeDrawer.DrawLineSegment(context, lineStart, y, lineEnd, y, axis.oqa());
        }
    }
}
