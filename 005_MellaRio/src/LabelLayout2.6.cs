/*
 * Draws a vertical category axis inside a plot rectangle: the axis line, category labels, tick
 * marks and, when the category data has levels, grouped level labels with separator lines. The
 * DrawLabels overload that takes a category count splits the plot height into a per-category step.
 * It places each label band from the bottom edge upward, or from the top edge downward when the
 * axis is reversed, and calls the tick overload at tick positions. After the category loop it
 * hands grouped levels to the level overload, which lays out one column per level and calls the
 * child overload for each item's children. The overloads share no state beyond their arguments;
 * each recomputes y from the start edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws the axis line first, then labels and ticks for each category, then grouped levels.
    /// When LabelPlacement is 0, labelX and textX stay 0 and neither labels nor levels are drawn,
    /// but ticks still are.
    /// </summary>
    internal static void DrawLabels(RenderContext2 context, AxisScale axis, bool isRightSide, float axisX, Rectangle plotArea, int categoryCount)
    {
        if (ShapeGeometry2.IsEmptyRect(plotArea))
        {
            return;
        }
        // With label position None, all drawing goes to RenderNodes and nothing below runs, not
        // even the axis line.
        if (axis.GetLabelPosition() == LabelPosition2.None)
        {
            RenderNodes(context, axis, isRightSide, axisX, plotArea);
            return;
        }

        axis.GetLineRenderer().DrawLine(axisX, (float)plotArea.Y, axisX, (float)plotArea.Bottom);
        ChartModel model = axis.GetModel();
        LabelStyle style = axis.GetLabelStyle();
        float labelX = 0f;
        float textX = 0f;
        // distance is the gap from the plot edge or axis line to the label column; the level
        // layout below reuses it as the spacing between level columns.
        float distance = axis.GetLabelOffset() + axis.GetTickLength() + style.GetMargin();
        // Half the text height, used to center each label rectangle vertically on its band
        // position.
        float halfHeight = axis.TextHeight / 2f;
        TextAlignment alignment = TextAlignment.Right;
        float extent = 0f;

        // extent is the text's on-screen vertical size: TextHeight when unrotated, TextWidth at
        // ±90 degrees, and 0 for other angles, which keeps Right alignment. Example: font height
        // 10 and TextHeight 20 gives 20 > 15, so labels are centered.
        if (style.GetRotation() == 0)
        {
            extent = axis.TextHeight;
        }
        else if (Math.Abs(style.GetRotation()) == 90)
        {
            extent = axis.TextWidth;
        }
        if (extent > style.GetFont().Height * 1.5f)
        {
            alignment = TextAlignment.Center;
        }

        // Placement 1 puts labels left of the plot area, 2 right of it, and 3 beside the axis line
        // on the side set by isRightSide. Right-hand placements switch to Left alignment so text
        // starts at the column edge. labelX is the rectangle's left edge and textX the anchor for
        // angled text.
        switch (axis.LabelPlacement)
        {
            case 1:
                labelX = plotArea.X - axis.LabelWidth - distance;
                textX = plotArea.X - distance;
                break;
            case 2:
                labelX = plotArea.Right + distance;
                textX = plotArea.Right + distance;
                alignment = TextAlignment.Left;
                break;
            case 3:
                if (isRightSide)
                {
                    labelX = axisX + distance;
                    textX = axisX + distance;
                    alignment = TextAlignment.Left;
                }
                else
                {
                    labelX = axisX - distance - axis.LabelWidth;
                    textX = axisX - distance;
                }
                break;
        }

        // Between ticks or centered, each category gets a full band, so there are categoryCount
        // intervals. Otherwise categories sit on ticks and there is one fewer interval, raised to
        // 1 for a single category. Example: height 300 with 4 categories gives step 75 between
        // ticks and 100 on ticks.
        int intervals;
        if (axis.IsBetweenTicks() || model.IsCategoryCentered())
        {
            intervals = categoryCount;
        }
        else
        {
            intervals = categoryCount - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        double step = (double)plotArea.Height / (double)intervals;
        ArrayList items;
        ArrayList[] levels;
        // A nonzero axis group reads the secondary labels and levels; group 0 reads the primary
        // ones.
        if ((int)axis.GetAxisGroup() != 0)
        {
            items = model.GetCategoryData().GetSecondaryLabels();
            levels = model.GetCategoryData().GetSecondaryLevels();
        }
        else
        {
            items = model.GetCategoryData().GetPrimaryLabels();
            levels = model.GetCategoryData().GetPrimaryLevels();
        }

        // Per-item number formats apply only when formats are source-linked and the category data
        // has items.
        bool useItemFormats = style.IsSourceLinked() && items.Count > 0;

        for (int index = 0; index < categoryCount; index++)
        {
            // offset runs one step past the label position, and the step is subtracted back below.
            // Example: Y 0, height 300, step 75, centered, not reversed: index 0 gives offset
            // 112.5 and labelY 300 − 112.5 + 75 = 262.5, the middle of the bottom band.
            double offset = (index + 1) * step;
            if (axis.IsBetweenTicks() || model.IsCategoryCentered())
            {
                offset += step / 2d;
            }

            float gridY;
            float labelY;
            // gridY is the boundary after category index, counted from the top when reversed and
            // from the bottom otherwise.
            if (axis.IsReversed())
            {
                gridY = (float)(plotArea.Y + (index + 1) * step);
                labelY = (float)(plotArea.Y + offset - step);
            }
            else
            {
                gridY = (float)(plotArea.Y + plotArea.Height - (index + 1) * step);
                labelY = (float)(plotArea.Y + plotArea.Height - offset + step);
            }

            // A label is drawn only for every label-interval-th category and only while the axis
            // has a label string at that index.
            if (axis.LabelPlacement != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Labels.Count)
            {
                string text;
                Color color = style.GetColor();
                if (useItemFormats)
                {
                    // Indexes past the item list fall back to an empty number format that is not
                    // linked.
                    LabelItem item = index < items.Count ? (LabelItem)items[index] : null;
                    string numberFormat = item != null ? item.GetNumberFormat() : "";
                    bool formatLinked = item != null && item.IsFormatLinked();
                    text = CellRenderer3.FormatValue(model.GetFormatProvider(), axis.Labels[index], numberFormat, formatLinked);
                    color = CellRenderer3.ResolveColor(axis.Labels[index], numberFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.Labels[index]);
                    color = CellRenderer3.ResolveColor(axis.Labels[index], style.GetNumberFormat(), color);
                }

                RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.LabelWidth, axis.LabelHeight);
                int rotation = style.GetRotation();
                // Only 0 and 90 degrees use rectangle layout; every other angle, including -90, is
                // drawn anchored at textX, labelY with the axis text format.
                if (rotation == 0 || rotation == 90)
                {
                    DrawRotatedText(context, Rectangle.Round(bounds), text, rotation, style.GetFont(), color, alignment, TextAlignment.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(textX, labelY), new SizeF(axis.LabelWidth, axis.LabelHeight), rotation, style.GetFont(), color, axis.GetTextFormat());
                }
            }

            // The start edge has no preceding boundary, so the first category also handles a
            // segment and a tick at the bottom, or at the top when reversed.
            if (index == 0)
            {
                float firstY = axis.IsReversed() ? plotArea.Y : plotArea.Bottom;
                if (firstY >= plotArea.Y && firstY <= plotArea.Y + plotArea.Height)
                {
                    ArrangeSegment(context, axis, isRightSide, axisX, firstY);
                }

                // The tick moves half a tick-interval span from the edge; at the start edge this
                // points outside the plot, so the range check keeps it only if it still lies
                // inside.
                float firstTickY = firstY;
                if (axis.IsReversed())
                {
                    firstTickY -= (float)(step * axis.GetTickInterval() / 2d);
                }
                else
                {
                    firstTickY += (float)(step * axis.GetTickInterval() / 2d);
                }
                if (firstTickY >= plotArea.Y && firstTickY <= plotArea.Y + plotArea.Height)
                {
                    DrawLabels(context, axis, isRightSide, axisX, firstTickY, plotArea);
                }
            }

            // Boundaries are handled only after each tick-interval-th category. Example: tick
            // interval 2, step 75, height 300, not reversed: index 1 gives gridY 150 and tickY 150
            // + 75 = 225.
            if ((index + 1) % axis.GetTickInterval() == 0)
            {
                if (gridY >= plotArea.Y && gridY <= plotArea.Y + plotArea.Height)
                {
                    ArrangeSegment(context, axis, isRightSide, axisX, gridY);
                }

                float tickY = gridY;
                if (axis.IsReversed())
                {
                    tickY -= (float)(step * axis.GetTickInterval() / 2d);
                }
                else
                {
                    tickY += (float)(step * axis.GetTickInterval() / 2d);
                }
                if (tickY >= plotArea.Y && tickY <= plotArea.Y + plotArea.Height)
                {
                    DrawLabels(context, axis, isRightSide, axisX, tickY, plotArea);
                }
            }
        }

        // Grouped levels need level data, at least one item and a nonzero label placement.
        if (levels != null && levels.Length > 0 && items.Count > 0 && axis.LabelPlacement != 0)
        {
            // Room for all level columns: one distance per level plus one more.
            float levelsWidth = distance * (levels.Length + 1);
            bool growRight = false;
            float lineX = plotArea.X;
            // growRight sets the direction in which level columns advance from labelX. Placement 1
            // starts left of the text labels and advances right, toward them. lineX is where
            // separator lines start.
            switch (axis.LabelPlacement)
            {
                case 1:
                    labelX = plotArea.X - axis.TextWidth - levelsWidth;
                    growRight = true;
                    lineX = plotArea.X;
                    break;
                case 2:
                    labelX = plotArea.Right + levelsWidth + axis.TextWidth;
                    growRight = false;
                    lineX = plotArea.Right;
                    break;
                case 3:
                    if (isRightSide)
                    {
                        labelX = axisX + levelsWidth + axis.TextWidth;
                        growRight = false;
                    }
                    else
                    {
                        labelX = axisX - levelsWidth - axis.TextWidth;
                        growRight = true;
                    }
                    lineX = axisX;
                    break;
            }

            float startY = axis.IsReversed() ? plotArea.Y : plotArea.Bottom;
            DrawLabels(context, levels, growRight, axis, style, step, plotArea, distance, lineX, labelX, startY);
        }
    }

    /// <summary>
    /// Draws one column per level. y resets to startY for each level, and after each level the
    /// column moves outward.
    /// </summary>
    private static void DrawLabels(RenderContext2 context, ArrayList[] levels, bool growRight, AxisScale axis, LabelStyle style, double step, Rectangle plotArea, float gap, float lineX, float columnX, float startY)
    {
        ChartModel model = axis.GetModel();
        float y = startY;

        for (int level = 0; level < levels.Length; level++)
        {
            Size size = new Size(0, 0);
            IList entries = levels[level];

            for (int index = 0; index < entries.Count; index++)
            {
                LabelItem item = (LabelItem)entries[index];
                // An item covers as many category bands as CountNestedItems returns. Example: span
                // 3 with step 75 gives a height of 225.
                int span = CountNestedItems(item);
                float height = (float)(span * step);
                string text = CellRenderer3.FormatValue(model.GetFormatProvider(), item.GetValue(), item.GetNumberFormat(), item.IsFormatLinked());
                // Measured at 90 degrees within the plot size, so the width and height are the
                // rotated extents.
                size = TextMeasurer3.MeasureText(axis.GetModel().GetRenderContext(), text, 90, style.GetFont(), new SizeF(plotArea.Width, (float)plotArea.Height), TextAlignment.Center, TextAlignment.Center);

                // When columns grow left, columnX is the text's right edge.
                float textX = growRight ? columnX : columnX - size.Width;
                float textY;
                // Centers the text on the item's span, which runs downward from y when reversed
                // and upward otherwise.
                if (axis.IsReversed())
                {
                    textY = y + height / 2f - size.Height / 2;
                }
                else
                {
                    textY = y - height / 2f - size.Height / 2;
                }

                RectangleF bounds = new RectangleF(textX, textY, (float)size.Width, (float)size.Height);
                DrawRotatedText(context, Rectangle.Round(bounds), text, 90, style.GetFont(), style.GetColor(), TextAlignment.Center, TextAlignment.Top);
                // Separator at the item's starting boundary, from the plot or axis edge out to
                // this column.
                axis.GetLineRenderer().DrawLine(lineX, y, columnX, y);

                // Child separators are drawn only when major tick marks are on; they reach past
                // this column's text into the next column.
                if (axis.GetMajorTickMark() != BorderStyle8.None && item.GetChildren() != null)
                {
                    float childX = growRight ? columnX + (gap + size.Width) : columnX - (gap + size.Width);
                    DrawLabels(context, item.GetChildren(), lineX, childX, y, axis, step);
                }

                if (axis.IsReversed())
                {
                    y += height;
                }
                else
                {
                    y -= height;
                }
            }

            // Closing line at the end of the level's last span.
            axis.GetLineRenderer().DrawLine(lineX, y, columnX, y);
            y = startY;
            // The column advance uses the size of the last item in the level; an empty level keeps
            // size 0 and advances by gap alone.
            if (growRight)
            {
                columnX = columnX + size.Width + gap;
            }
            else
            {
                columnX = columnX - size.Width - gap;
            }
        }
    }

    /// <summary>
    /// y moves before each line is drawn, so each line marks the end of a child's span; the
    /// parent's line already marks the start.
    /// </summary>
    private static void DrawLabels(RenderContext2 context, ItemList4 children, float startX, float endX, float startY, AxisScale axis, double step)
    {
        float y = startY;
        for (int index = 0; index < children.Count; index++)
        {
            LabelItem child = (LabelItem)(object)children.GetItem(index);
            int span = CountNestedItems(child);
            float height = (float)(span * step);
            if (axis.IsReversed())
            {
                y += height;
            }
            else
            {
                y -= height;
            }
            axis.GetLineRenderer().DrawLine(startX, y, endX, y);
        }
    }

    /// <summary>
    /// Cross draws on both sides. Unflipped, Inside draws right for a left-side axis and left for a
    /// right-side one, and Outside does the reverse. IsFlipped swaps the side in both cases. Other
    /// mark values draw nothing.
    /// </summary>
    private static void DrawLabels(RenderContext2 context, AxisScale axis, bool isRightSide, float axisX, float y, Rectangle plotArea)
    {
        AxisScale owner = ResolveOwnerCell(axis);
        bool drawRight = false;
        bool drawLeft = false;

        switch (axis.GetTickMark())
        {
            case BorderStyle8.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case BorderStyle8.Inside:
                drawRight = true;
                if (isRightSide)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (owner.IsFlipped)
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
            case BorderStyle8.Outside:
                drawLeft = true;
                if (isRightSide)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (owner.IsFlipped)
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

        if (drawRight)
        {
            axis.GetLineRenderer().DrawLine(axisX, y, axisX + axis.GetTickLength(), y);
        }
        if (drawLeft)
        {
            axis.GetLineRenderer().DrawLine(axisX - axis.GetTickLength(), y, axisX, y);
        }
    }
}
