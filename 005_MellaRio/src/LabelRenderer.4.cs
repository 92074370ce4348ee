/*
 * Draws a horizontal axis of evenly spaced items: the axis line, one label per shown item, tick
 * segments at interval boundaries and half an interval before them, and then, when the series has
 * level lists, rows of grouped labels through LayoutColumns. Vertical nodes are handed to
 * RenderRegion instead. The node's opf value sets where labels sit relative to the bounds or the
 * axis. The series supplies item cells and level lists, and the node's ope list supplies the
 * per-position values. DrawTopBorder and DrawBottomBorder take an x position and decide on which
 * side of the axis line each tick segment goes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// axisPosition is the y coordinate of the axis line, and bounds gives its x span. itemCount is
    /// the label count unless node.opl is set. nestedFlag is only passed on to LayoutColumns.
    /// </summary>
    internal static void PaintRowCells(RenderContext context, LayoutNode node, bool opposite, float axisPosition, Rectangle bounds, int itemCount, bool nestedFlag)
    {
        // When this helper check on bounds is true, nothing is drawn, not even the axis line.
        if (MathHelper3.axae(bounds))
        {
            return;
        }
        // Everything below assumes a horizontal axis, where positions run along x and axisPosition
        // is a y value.
        if (node.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            RenderRegion(context, node, opposite, axisPosition, bounds);
            return;
        }

        // The axis line spans the full width of bounds, drawn with node.oqc(), the same line style
        // the tick segments use.
        LineRenderer.xgn(context, bounds.X, axisPosition, bounds.Right, axisPosition, node.oqc());
        float labelTop = 0f;
        Alignment4 alignment = Alignment4.Far;
        // When labels are shown, offset also adds the two tick lengths that DrawTopBorder and
        // DrawBottomBorder extend by, so labels clear the ticks on either side.
        float offset = node.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (node.opf != 0)
        {
            offset += node.__nef2d127de37b942baad06145() + node.oqj();
        }
        float textTop = 0f;
        // opf 0 shows no labels, 1 places them below bounds, and 2 above bounds. For 2, labelTop
        // is raised by the label height opa so the box ends offset above the edge. opf 3 places
        // them at axisPosition, above it when opposite is set.
        if (node.opf == 1)
        {
            labelTop = bounds.Bottom + offset;
            textTop = bounds.Bottom + offset;
        }
        else if (node.opf == 2)
        {
            alignment = Alignment4.Near;
            labelTop = bounds.Y - offset - node.opa;
            textTop = bounds.Y - offset;
        }
        else if (node.opf == 3)
        {
            if (opposite)
            {
                labelTop = axisPosition - offset - node.opa;
                textTop = axisPosition - offset;
                alignment = Alignment4.Near;
            }
            else
            {
                labelTop = axisPosition + offset;
                textTop = axisPosition + offset;
            }
        }

        ChartSeries series = node.opz();
        series.agbe();
        TextStyle style = node.__ne7f6c011776e8db7cd330b54();
        ArrayList items;
        ArrayList[] levels;
        // oqa() chooses which pair of series lists is used: items holds per-position cells and
        // levels holds the grouped rows.
        if (node.oqa() == 0)
        {
            items = series.agbe().aqqn();
            levels = series.agbe().aqqr();
        }
        else
        {
            items = series.agbe().aqqp();
            levels = series.agbe().aqqq();
        }

        // Label text comes from the item cells when the style flag is set or levels exist, and in
        // either case only if items is non-empty.
        bool useItemText = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItemText = true;
        }
        if (levels != null && levels.Length > 0 && items.Count > 0)
        {
            useItemText = true;
        }

        int intervalCount = 0;
        int labelCount = itemCount;
        if (node.opl)
        {
            labelCount = (int)node.__nb17ef6d19c7a5b1ee83b907c();
        }
        // For example, with 4 labels the count is 4 when either flag is set and 3 otherwise. A
        // single label is kept at 1 so the width is not divided by zero.
        if (node.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a())
        {
            intervalCount = labelCount;
        }
        else
        {
            intervalCount = labelCount - 1;
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // For example, a width of 300 gives a step of 75 with 4 intervals or 100 with 3.
        double step = (double)bounds.Width / (double)intervalCount;
        SizeF labelSize = new SizeF(node.opb, node.opa);
        float lastMajor = -1f;
        float lastMinor = -1f;
        for (int index = 0; index < labelCount; index++)
        {
            // With flags set, 4 labels at step 75 give centers 75, 150, 225 and 300, so each label
            // box centers mid-band at 37.5, 112.5 and so on. Without flags, step 100 gives 50,
            // 150, 250 and 350, so boxes center on the boundaries at 0, 100, 200 and 300.
            double center = (index + 1) * step;
            if (!node.__n5feceb66ffc86f38d952786c() && !node.opz().__ne29c9c180c6279b0b02abd6a())
            {
                center -= step / 2d;
            }

            float tickPosition;
            float labelLeft;
            float labelCenter;
            // When this is true, every position is mirrored so items run leftward from
            // bounds.Right.
            if (node.__n2c624232cdd221771294dfbb())
            {
                tickPosition = (float)(bounds.X + bounds.Width - (index + 1) * step);
                labelLeft = (float)(bounds.X + bounds.Width - center);
                labelCenter = (float)(bounds.X + bounds.Width - center + step / 2d);
            }
            else
            {
                tickPosition = (float)(bounds.X + (index + 1) * step);
                labelLeft = (float)(bounds.X + center - step);
                labelCenter = (float)(bounds.X + center - step / 2d);
            }

            // Only every n-th index gets a label, where n is the node's
            // __n535fa30d7e25dd8a49f15367() value. The Count check keeps node.ope indexing in
            // range.
            if (node.opf != 0 && index % node.__n535fa30d7e25dd8a49f15367() == 0 && index < node.ope.Count)
            {
                string text;
                Color color = style.__n6b86b273ff34fce19d6b804e();
                if (useItemText)
                {
                    // Positions past the end of items get empty text and a false flag, so ope
                    // entries beyond items still produce a label.
                    string itemText = index < items.Count ? ((CellValue3)items[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool itemFlag = index < items.Count ? ((CellValue3)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                    text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), node.ope[index], itemText, itemFlag);
                    color = TextFormatter2.azyl(node.ope[index], itemText, color);
                }
                else
                {
                    text = FormatCellText(node, node.ope[index]);
                    color = TextFormatter2.azyl(node.ope[index], style.__nd4735e3a265e16eee03f5971(), color);
                }

                // The height is capped at opa and shrinks to the measured text height when the
                // text is shorter.
                float labelHeight = node.opa;
                Size measured = TextMeasure.mkd(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), labelSize, Alignment4.Center, Alignment4.Center);
                if (measured.Height < node.opa)
                {
                    labelHeight = measured.Height;
                }
                // The box is opb wide and centered on labelLeft + step/2, which is the same x as
                // labelCenter.
                RectangleF labelBox = new RectangleF((float)(labelLeft + step / 2d - node.opb / 2f), labelTop, node.opb, labelHeight);

                // The style's rotation value picks the drawing path: 0 and ±90 use centered boxes,
                // 255 its own call, and any other angle a truncated rotated string.
                int rotation = style.__nef2d127de37b942baad06145();
                if (rotation == 0 || rotation == 90 || rotation == -90)
                {
                    Alignment4 horizontal = Alignment4.Center;
                    Alignment4 vertical = Alignment4.Center;
                    if (rotation == 90 || rotation == -90)
                    {
                        // For ±90 the box width comes from the rotated measurement. The text is
                        // also measured with the slot's height and width swapped, giving the
                        // text's length along the rotated direction.
                        Size rotatedSize = TextMeasure.mkd(context, text, rotation, style.__n19581e27de7ced00ff1ce50b(), labelBox.Size, horizontal, vertical);
                        SizeF textSize = TextMeasure.mke(context, text, style.__n19581e27de7ced00ff1ce50b(), new SizeF(labelBox.Height, labelBox.Width));
                        RectangleF rotatedBox = new RectangleF((float)(labelLeft + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        // This raises the box by half the difference between the rotated height
                        // and the text length, which centers the text on labelTop's row.
                        rotatedBox.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        DrawAlignedText(context, Rectangle.Round(rotatedBox), text, rotation, style.__n19581e27de7ced00ff1ce50b(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawAlignedText(context, Rectangle.Round(labelBox), text, rotation, style.__n19581e27de7ced00ff1ce50b(), color, horizontal, vertical);
                    }
                }
                else if (rotation == 255)
                {
                    // This path uses the MeasureText overload that takes a color and draws at
                    // labelCenter and labelTop within opb by opa.
                    TextMeasure.mke(context, text, style.__n19581e27de7ced00ff1ce50b(), color, labelCenter, labelTop, node.opb, node.opa);
                }
                else
                {
                    // Unlike the boxed paths, this anchors at textTop. For opf 2, textTop is the
                    // edge minus offset without subtracting the label height.
                    DrawTruncatedString(context, text, new PointF(labelCenter, textTop), new SizeF(node.opb, labelHeight), rotation, style.__n19581e27de7ced00ff1ce50b(), color, node.zalnenor());
                }
            }

            // The loop otherwise draws ticks only at (index + 1) * step, so the start edge gets
            // its ticks here on the first pass.
            if (index == 0)
            {
                float edge = node.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
                if (edge >= bounds.X && edge <= bounds.X + bounds.Width)
                {
                    DrawTopBorder(context, node, opposite, edge, axisPosition, bounds);
                }
                // This half-interval segment is moved outward past the start edge by step * n / 2.
                // It is drawn only if it lands strictly inside bounds.
                float edgeMinor = edge;
                if (node.__n2c624232cdd221771294dfbb())
                {
                    edgeMinor += (float)(step * node.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    edgeMinor -= (float)(step * node.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (edgeMinor > bounds.X && edgeMinor < bounds.X + bounds.Width)
                {
                    DrawBottomBorder(context, node, opposite, edgeMinor, axisPosition, bounds);
                }
            }

            // n is __nb7a56873cd771f2c446d369b(). For example, step 100 with n 2 puts ticks at
            // X+200 and X+400, and the half-interval segments at X+100 and X+300. An n of zero
            // would throw DivideByZeroException.
            if ((index + 1) % node.__nb7a56873cd771f2c446d369b() == 0)
            {
                // A tick is skipped if it lies within half of the line style's value from the last
                // one drawn. This stops near-coincident segments from being drawn twice. lastMajor
                // starts at -1.
                if (tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width
                    && Math.Abs(lastMajor - tickPosition) > (float)node.oqc().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f)
                {
                    DrawTopBorder(context, node, opposite, tickPosition, axisPosition, bounds);
                    lastMajor = tickPosition;
                }
                float minorPosition = tickPosition;
                if (node.__n2c624232cdd221771294dfbb())
                {
                    minorPosition += (float)(step * node.__nb7a56873cd771f2c446d369b() / 2d);
                }
                else
                {
                    minorPosition -= (float)(step * node.__nb7a56873cd771f2c446d369b() / 2d);
                }
                if (minorPosition > bounds.X && minorPosition < bounds.X + bounds.Width
                    && Math.Abs(lastMinor - minorPosition) > (float)node.oqc().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f)
                {
                    DrawBottomBorder(context, node, opposite, minorPosition, axisPosition, bounds);
                    lastMinor = minorPosition;
                }
            }
        }

        // The grouped rows need level lists, item cells and labels turned on (opf not 0).
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || node.opf == 0)
        {
            return;
        }

        // There is one offset per level plus one. For example, 2 levels with offset 10 give 30.
        float levelsHeight = (levels.Length + 1) * offset;
        IList firstLevel = levels[0];
        // This expects the first level to hold at least one cell. That cell is formatted and
        // measured with rotation 0, and its height is used only by the opf 3 placement.
        CellValue3 firstCell = (CellValue3)firstLevel[0];
        string firstText = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), firstCell.__n5feceb66ffc86f38d952786c(), firstCell.__nd4735e3a265e16eee03f5971(), firstCell.__n6b86b273ff34fce19d6b804e());
        Size firstSize = TextMeasure.mkd(node.opz().__n5feceb66ffc86f38d952786c(), firstText, 0, style.__n19581e27de7ced00ff1ce50b(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), Alignment4.Center, Alignment4.Center);
        float baseline = 0f;
        bool upward = true;
        // upward tells LayoutColumns which way the rows stack from labelTop. baseline is the edge
        // or axis line the rows hang from.
        if (node.opf == 1)
        {
            labelTop = bounds.Bottom + levelsHeight + node.ooz;
            baseline = bounds.Bottom;
            upward = false;
        }
        else if (node.opf == 2)
        {
            labelTop = bounds.Y - levelsHeight - node.ooz;
            baseline = bounds.Y;
            upward = true;
        }
        else if (node.opf == 3)
        {
            if (opposite)
            {
                // The first cell's height is taken back off so the stack ends levelsHeight + ooz
                // from the axis, counting the row already at labelTop.
                labelTop = axisPosition - levelsHeight - node.ooz + firstSize.Height;
                upward = true;
            }
            else
            {
                labelTop = axisPosition + levelsHeight + node.ooz - firstSize.Height;
                upward = false;
            }
            baseline = axisPosition;
        }

        // Columns start at the same edge the item positions count from: Right when mirrored, X
        // otherwise.
        float start = node.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
        LayoutColumns(context, levels, start, labelTop, offset, upward, node, step, style, alignment, baseline, bounds, nestedFlag);
    }

    /// <summary>
    /// This draws a vertical segment at x = position from the axis line, extending up (before),
    /// down (after) or both, by __nef2d127de37b942baad06145(). Which side is chosen comes from the
    /// node's edge kind, the opposite flag and the resolved target's oph. An edge kind other than
    /// the three handled draws nothing.
    /// </summary>
    private static void DrawTopBorder(RenderContext context, LayoutNode node, bool opposite, float position, float axisPosition, Rectangle bounds)
    {
        LayoutNode target = ResolveTarget(node);
        bool drawBefore = false;
        bool drawAfter = false;
        EdgeKind kind = node.__n3fdba35f04dc8c462986c992();
        switch (kind)
        {
            case EdgeKind.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case EdgeKind.Outside:
                drawBefore = true;
                if (opposite)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                // When target.oph is set, the side chosen for Outside is flipped, and the same
                // happens for Inside below.
                if (target.oph)
                {
                    if (opposite)
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                    else
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                }
                break;
            case EdgeKind.Inside:
                drawAfter = true;
                if (opposite)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (target.oph)
                {
                    if (opposite)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
        }
        // Before covers axisPosition - length to axisPosition, and after covers axisPosition to
        // axisPosition + length. With Cross, both are drawn as one segment through the axis.
        if (drawBefore)
        {
            LineRenderer.xgn(context, position, axisPosition - node.__nef2d127de37b942baad06145(), position, axisPosition, node.oqc());
        }
        if (drawAfter)
        {
            LineRenderer.xgn(context, position, axisPosition, position, axisPosition + node.__nef2d127de37b942baad06145(), node.oqc());
        }
    }

    /// <summary>
    /// This follows the same side rules as DrawTopBorder, but takes its edge kind from
    /// __n4523540f1504cd17100c4835() and its length from oqj(). It draws the half-interval
    /// segments.
    /// </summary>
    private static void DrawBottomBorder(RenderContext context, LayoutNode node, bool opposite, float position, float axisPosition, Rectangle bounds)
    {
        LayoutNode target = ResolveTarget(node);
        bool drawBefore = false;
        bool drawAfter = false;
        EdgeKind kind = node.__n4523540f1504cd17100c4835();
        switch (kind)
        {
            case EdgeKind.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case EdgeKind.Outside:
                drawBefore = true;
                if (opposite)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (target.oph)
                {
                    if (opposite)
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                    else
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                }
                break;
            case EdgeKind.Inside:
                drawAfter = true;
                if (opposite)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (target.oph)
                {
                    if (opposite)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
        }
        if (drawBefore)
        {
            LineRenderer.xgn(context, position, axisPosition - node.oqj(), position, axisPosition, node.oqc());
        }
        if (drawAfter)
        {
            LineRenderer.xgn(context, position, axisPosition, position, axisPosition + node.oqj(), node.oqc());
        }
    }
}
