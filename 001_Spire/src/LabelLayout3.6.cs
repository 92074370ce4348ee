/*
 * Paints the tick marks, category labels and nested multi-level label groups of a chart axis onto
 * a render context. PaintRowsHorizontal walks major ticks across a horizontal pixel span.
 * PaintTreeNodes handles an axis laid out vertically: it hands horizontal axes to
 * LayoutSegmentCells, draws the axis line, per-category labels, tick leaders and segments, and
 * then, when hierarchical levels exist, passes its step, gap, column start and starting edge to
 * PaintNestedItems. PaintNestedItems draws one column per level and calls PaintListItems to rule
 * off child groups. Label, tick and group positions all come from one per-category step,
 * bounds.Height divided by the segment count, so they line up.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Draws major tick marks along the line y = axisY between pixel positions start and end, one
    /// tick per major unit of the axis value range.
    /// </summary>
    private static void PaintRowsHorizontal(RenderContext2 context, ValueAxis axis, bool flipped, float axisY, float start, float end, Rectangle bounds)
    {
        if (axis.GetMajorTickMark() == LayoutMode.None)
        {
            return;
        }

        // The crossing axis decides which side counts as inside: when it crosses at its maximum,
        // the Inside and Outside directions below are swapped.
        ValueAxis crossAxis = SelectSubject(axis);
        bool drawDown = false;
        bool drawUp = false;
        switch (axis.GetMajorTickMark())
        {
            case LayoutMode.Cross:
                drawDown = true;
                drawUp = true;
                break;
            case LayoutMode.Inside:
                drawDown = !flipped;
                drawUp = flipped;
                if (crossAxis.CrossesAtMaximum)
                {
                    drawDown = flipped;
                    drawUp = !flipped;
                }
                break;
            case LayoutMode.Outside:
                drawDown = flipped;
                drawUp = !flipped;
                if (crossAxis.CrossesAtMaximum)
                {
                    drawDown = !flipped;
                    drawUp = flipped;
                }
                break;
        }

        // Pixels per major unit are the major unit over the value range, times the pixel span.
        // Example: unit 10, range 0..100, start 0 and end 200 give step 20, so ticks land at 0,
        // 20, ... 200.
        float step = (float)(axis.GetMajorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float first = start;
        // A reversed axis starts at end and walks back toward start with a negative step.
        if (axis.IsReversed())
        {
            first = end;
            step = -step;
        }

        float x = first;
        // Tick length comes from the axis font size through ScaleTo28Percent.
        float tickLength = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);
        // The do-while draws the first tick before any range check; the loop stops on a zero step,
        // which would otherwise never leave the range, or once x leaves [start, end].
        do
        {
            if (drawDown)
            {
                LineDrawer.DrawLine(context, x, axisY, x, axisY - tickLength, axis.GetLinePen());
            }
            if (drawUp)
            {
                LineDrawer.DrawLine(context, x, axisY, x, axisY + tickLength, axis.GetLinePen());
            }
            x += step;
        }
        while (step != 0 && start <= x && x <= end);
    }

    /// <summary>
    /// Paints a category axis laid out vertically at axisX over bounds: the axis line, one label
    /// per shown category, tick leaders and segments, then the multi-level group labels.
    /// categoryCount sets how many bands the height is split into.
    /// </summary>
    internal static void PaintTreeNodes(RenderContext2 context, ValueAxis axis, bool flipped, float axisX, Rectangle bounds, int categoryCount)
    {
        if (MathUtil.IsEmpty(bounds))
        {
            return;
        }

        if (axis.GetPosition() == AxisPosition.Horizontal)
        {
            LayoutSegmentCells(context, axis, flipped, axisX, bounds);
            return;
        }

        LineDrawer.DrawLine(context, axisX, bounds.Y, axisX, bounds.Bottom, axis.GetLinePen());
        ChartModel2 dataSource = axis.GetDataSource();
        float labelX = 0f;
        float anchorX = 0f;
        float fontSize = axis.GetTextFormat().GetFont().Size;
        // Labels sit this far from the plot edge or axis: two font-size-derived amounts plus the
        // format's label offset.
        float gap = ScaleTo40Percent(fontSize) + ScaleTo28Percent(fontSize) + axis.GetTextFormat().GetLabelOffset();
        float halfHeight = axis.MaxLabelHeight / 2f;
        Alignment alignment = Alignment.Right;
        float extent = 0f;

        // extent is the label size along the axis; for angles other than 0 and ±90 it stays 0,
        // which keeps right alignment.
        if (axis.GetTextFormat().GetRotation() == 0)
        {
            extent = axis.MaxLabelHeight;
        }
        else if (Math.Abs(axis.GetTextFormat().GetRotation()) == 90)
        {
            extent = axis.MaxLabelWidth;
        }

        // Tall labels are centered instead. With a font height of 12, an extent above 18 switches
        // to center.
        if (extent > axis.GetTextFormat().GetFont().Height * 1.5f)
        {
            alignment = Alignment.Center;
        }

        // TickLabelPosition 1 puts labels left of bounds, right-aligned and ending one gap before
        // the plot; 2 puts them right of bounds, left-aligned; 3 places them beside the axis line
        // on the side chosen by flipped. 0 draws no labels.
        if (axis.TickLabelPosition == 1)
        {
            labelX = bounds.X - axis.LabelAreaWidth - gap;
            anchorX = bounds.X - gap;
        }
        else if (axis.TickLabelPosition == 2)
        {
            labelX = bounds.Right + gap;
            anchorX = bounds.Right + gap;
            alignment = Alignment.Left;
        }
        else if (axis.TickLabelPosition == 3)
        {
            if (flipped)
            {
                labelX = axisX + gap;
                anchorX = axisX + gap;
                alignment = Alignment.Left;
            }
            else
            {
                labelX = axisX - gap - axis.LabelAreaWidth;
                anchorX = axisX - gap;
            }
        }

        int segments;
        // Centered categories split the height into one band per category; otherwise categories
        // sit on boundaries, so there is one band fewer, at least 1. With 5 categories and height
        // 200, step is 40 or 50.
        if (axis.IsCrossBetween() || dataSource.IsCategoryCentered())
        {
            segments = categoryCount;
        }
        else
        {
            segments = categoryCount - 1;
            if (segments == 0)
            {
                segments = 1;
            }
        }

        double step = (double)bounds.Height / (double)segments;
        TextFormat format = axis.GetTextFormat();
        ArrayList labels;
        ArrayList[] levels;
        if (axis.GetLabelSource() == 0)
        {
            labels = dataSource.GetCategoryData().GetPrimaryLabels();
            levels = dataSource.GetCategoryData().GetPrimaryLevels();
        }
        else
        {
            labels = dataSource.GetCategoryData().GetSecondaryLabels();
            levels = dataSource.GetCategoryData().GetSecondaryLevels();
        }

        // Per-item number formats are used only when the format is source-linked and the label
        // list has entries.
        bool useItemFormat = format.IsSourceLinked() && labels.Count > 0;

        for (int index = 0; index < categoryCount; index++)
        {
            // Example with step 40 on a centered axis: index 0 gives offset 60, so labelY is
            // bottom - 20, the middle of the first band, while tickY is bottom - 40, its upper
            // edge. Uncentered, labelY is bottom - index * step, on a boundary.
            double offset = (index + 1) * step;
            if (axis.IsCrossBetween() || dataSource.IsCategoryCentered())
            {
                offset += step / 2d;
            }

            float tickY;
            float labelY;
            float anchorY;
            if (!axis.IsReversed())
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
                labelY = (float)(bounds.Y + bounds.Height - offset + step);
                anchorY = (float)(bounds.Y + bounds.Height - offset + step);
            }
            else
            {
                tickY = (float)(bounds.Y + (index + 1) * step);
                labelY = (float)(bounds.Y + offset - step);
                anchorY = (float)(bounds.Y + offset - step);
            }

            // A label is drawn only for every GetLabelInterval-th category that has a value in
            // axis.Categories, and never when TickLabelPosition is 0.
            if (axis.TickLabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Categories.Count)
            {
                string text = "";
                Color color = format.GetColor();
                if (useItemFormat)
                {
                    // Indexes past the end of the label list fall back to an empty format and an
                    // unlinked value.
                    string numberFormat = index < labels.Count ? ((LabelItem)labels[index]).GetNumberFormat() : "";
                    bool linked = index < labels.Count ? ((LabelItem)labels[index]).IsSourceLinked() : false;
                    text = TextFormatter2.ApplyFormat(axis.Categories[index], numberFormat, linked);
                    color = TextFormatter2.ApplyFormat(axis.Categories[index], numberFormat, color);
                }
                else
                {
                    text = FormatCategory(axis, axis.Categories[index]);
                    color = TextFormatter2.ApplyFormat(axis.Categories[index], format.GetNumberFormat(), color);
                }

                // The box is centered on labelY using half of MaxLabelHeight, while its own height
                // is LabelAreaHeight.
                RectangleF labelRect = new RectangleF(labelX, labelY - halfHeight, axis.LabelAreaWidth, axis.LabelAreaHeight);
                // Rotations 0 and 90 fill the box; any other angle, including -90, is drawn from
                // the anchor point.
                if (format.GetRotation() == 0 || format.GetRotation() == 90)
                {
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, format.GetRotation(), format.GetFont(), color, alignment, Alignment.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(anchorX, anchorY), new SizeF(axis.MaxLabelWidth, axis.MaxLabelHeight), format.GetRotation(), format.GetFont(), color, axis.GetLabelAnchor());
                }
            }

            // The leading edge is handled once on the first pass, because the tick block below
            // only draws at the far edge of each tick interval.
            if (index == 0)
            {
                float edgeY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
                if (edgeY >= bounds.Y && edgeY <= bounds.Y + bounds.Height)
                {
                    DrawLabelLeader(context, axis, flipped, axisX, edgeY);
                }

                // The segment sits half a tick interval (step * interval / 2) from the edge and is
                // drawn only if that point lies within bounds.
                float edgeMidY = edgeY;
                if (axis.IsReversed())
                {
                    edgeMidY -= (float)(step * axis.GetTickMarkInterval() / 2d);
                }
                else
                {
                    edgeMidY += (float)(step * axis.GetTickMarkInterval() / 2d);
                }

                if (edgeMidY >= bounds.Y && edgeMidY <= bounds.Y + bounds.Height)
                {
                    LayoutSegment(context, axis, flipped, axisX, edgeMidY, bounds);
                }
            }

            // With a tick interval of 2, indexes 1, 3, ... draw leaders at the second, fourth, ...
            // band boundaries from the leading edge.
            if ((index + 1) % axis.GetTickMarkInterval() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    DrawLabelLeader(context, axis, flipped, axisX, tickY);
                }

                float midY = tickY;
                if (axis.IsReversed())
                {
                    midY -= (float)(step * axis.GetTickMarkInterval() / 2d);
                }
                else
                {
                    midY += (float)(step * axis.GetTickMarkInterval() / 2d);
                }

                if (midY >= bounds.Y && midY <= bounds.Y + bounds.Height)
                {
                    LayoutSegment(context, axis, flipped, axisX, midY, bounds);
                }
            }
        }

        // Group levels are painted only when level data and labels both exist and labels are
        // shown.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.TickLabelPosition == 0)
        {
            return;
        }

        // One gap is reserved per level, plus one more.
        float levelWidth = gap * (levels.Length + 1);
        bool growRight = false;
        float lineStart = bounds.X;
        // Columns start at the outer edge: left of the plot they begin farthest left and grow
        // rightwards, right of it they begin farthest right and grow leftwards. lineStart is where
        // the group separator lines begin.
        if (axis.TickLabelPosition == 1)
        {
            labelX = bounds.X - axis.MaxLabelWidth - levelWidth;
            growRight = true;
            lineStart = bounds.X;
        }
        else if (axis.TickLabelPosition == 2)
        {
            labelX = bounds.Right + levelWidth + axis.MaxLabelWidth;
            growRight = false;
            lineStart = bounds.Right;
        }
        else if (axis.TickLabelPosition == 3)
        {
            if (flipped)
            {
                labelX = axisX + levelWidth + axis.MaxLabelWidth;
                growRight = false;
            }
            else
            {
                labelX = axisX - levelWidth - axis.MaxLabelWidth;
                growRight = true;
            }
            lineStart = axisX;
        }

        // Groups are laid out from the edge where the first category sits: the top when reversed,
        // otherwise the bottom.
        float startY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
        PaintNestedItems(context, levels, growRight, axis, format, step, bounds, gap, lineStart, labelX, startY);
    }

    /// <summary>
    /// Draws one column per level. Within a level, items follow each other along the axis from
    /// startY, each covering its leaf count times step.
    /// </summary>
    private static void PaintNestedItems(RenderContext2 context, ArrayList[] levels, bool growRight, ValueAxis axis, TextFormat format, double step, Rectangle bounds, float gap, float lineStart, float columnX, float startY)
    {
        float firstY = startY;
        for (int level = 0; level < levels.Length; level++)
        {
            Size textSize = new Size(0, 0);
            IList items = levels[level];
            for (int index = 0; index < items.Count; index++)
            {
                LabelItem item = (LabelItem)items[index];
                // An item with 3 leaves and step 40 spans 120 pixels.
                int leafCount = CountLeaves(item);
                float span = (float)(leafCount * step);
                string text = TextFormatter2.ApplyFormat(item.GetValue(), item.GetNumberFormat(), item.IsSourceLinked());
                // Text is measured as drawn, rotated 90 degrees, within the plot size.
                textSize = TextMeasurer.MeasureText(axis.GetDataSource().GetMeasureContext(), text, 90, format.GetFont(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), Alignment.Center, Alignment.Center);

                // When growing right the text starts at columnX; otherwise it ends there.
                float textX = growRight ? columnX : columnX - textSize.Width;
                float textY;
                // The text is centered on the item's span. Example: startY 300 and span 120 on a
                // non-reversed axis with text height 20 give textY 300 - 60 - 10 = 230.
                if (axis.IsReversed())
                {
                    textY = startY + span / 2f - textSize.Height / 2;
                }
                else
                {
                    textY = startY - span / 2f - textSize.Height / 2;
                }

                RectangleF textRect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                DrawRotatedText(context, Rectangle.Round(textRect), text, 90, format.GetFont(), format.GetColor(), Alignment.Center, Alignment.Top);
                // A separator line marks the item's leading edge, from lineStart out to the
                // column.
                LineDrawer.DrawLine(context, lineStart, startY, columnX, startY, axis.GetLinePen());

                // Child groups are ruled only when minor tick marks are on, with lines reaching
                // one gap past this item's text.
                if (axis.GetMinorTickMark() != LayoutMode.None && item.GetChildren() != null)
                {
                    float childX;
                    if (growRight)
                    {
                        childX = columnX + (gap + textSize.Width);
                    }
                    else
                    {
                        childX = columnX - (gap + textSize.Width);
                    }
                    PaintListItems(context, item.GetChildren(), lineStart, childX, startY, axis, step);
                }

                // Move to the next item's leading edge.
                if (axis.IsReversed())
                {
                    startY += span;
                }
                else
                {
                    startY -= span;
                }
            }

            // A closing line marks the last item's trailing edge. Then startY is reset for the
            // next level, and the column moves by the last measured text width, zero for an empty
            // level, plus one gap.
            LineDrawer.DrawLine(context, lineStart, startY, columnX, startY, axis.GetLinePen());
            startY = firstY;
            if (growRight)
            {
                columnX = columnX + textSize.Width + gap;
            }
            else
            {
                columnX = columnX - textSize.Width - gap;
            }
        }
    }

    /// <summary>
    /// Draws a line at each child's trailing edge: y starts at startY and moves by each child's
    /// leaf count times step, in the same direction as PaintNestedItems, so the last line meets the
    /// parent's trailing edge.
    /// </summary>
    private static void PaintListItems(RenderContext2 context, ItemList items, float startX, float endX, float startY, ValueAxis axis, double step)
    {
        float y = startY;
        for (int index = 0; index < items.Count; index++)
        {
            LabelItem item = (LabelItem)items.GetItem(index);
            int leafCount = CountLeaves(item);
            float span = (float)(leafCount * step);
            if (axis.IsReversed())
            {
                y += span;
            }
            else
            {
                y -= span;
            }
            LineDrawer.DrawLine(context, startX, y, endX, y, axis.GetLinePen());
        }
    }
}
