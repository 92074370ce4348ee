/*
 * Draws a vertical category axis whose labels may be nested in groups: the axis line, one label
 * per category, separators at group boundaries, short tick marks, and then one column of rotated
 * text for each outer level of the label tree. DrawRowTree splits the bounds height into equal
 * steps, one per category or per gap between categories, and works out every position from that
 * step and the label placement. It then passes the tree levels to DrawItemColumns, which sizes
 * each group by its leaf count times the step and calls DrawItemList for child separators.
 * DrawItemHeaders decides which side of the axis each short tick mark goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial struct LabelPainter {
    /// <summary>
    /// Empty bounds draw nothing. A time-scale axis is handed to LayoutCells in full.
    /// LabelPlacement 1 puts labels left of bounds, 2 right of bounds, and 3 beside the axis line
    /// on the side given by opposite; 0 draws no labels and no level columns.
    /// </summary>
    internal static void DrawRowTree(RenderContext context, ChartCanvas canvas, bool opposite, float axisPosition, Rectangle bounds, int count) {
        PlotArea2 plotArea;
        float labelX;
        float anchorX;
        float spacing;
        float halfHeight;
        Alignment alignment;
        float textExtent;
        int divisions;
        double step;
        ChartLabelStyle style;
        ArrayList roots;
        ArrayList[] levels;
        bool useItemFormat;
        float levelWidth;
        bool rightToLeft;
        float lineStart;
        float lineEnd;

        if (MathHelper.IsEmpty(bounds)) {
            return;
        }
        if (canvas.GetDateField() == DateField.TimeScale) {
            LayoutCells(context, canvas, opposite, axisPosition, bounds);
            return;
        }
        canvas.GetTickRenderer().DrawLine(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);
        plotArea = canvas.GetPlotArea();
        labelX = 0f;
        anchorX = 0f;
        // Gap between the bounds or axis and the text; it is also the gap between level columns
        // later.
        spacing = canvas.GetLabelOffset() + canvas.GetTickLength() + canvas.GetLabelStyle().Padding();
        halfHeight = canvas.TextHeight / 2f;
        alignment = Alignment.Right;
        textExtent = 0f;
        if (canvas.GetLabelStyle().Rotation() == 0) {
            textExtent = canvas.TextHeight;
        } else if (Math.Abs(canvas.GetLabelStyle().Rotation()) == 90) {
            textExtent = canvas.TextWidth;
        }
        // Text that is taller than 1.5 font heights, meaning wrapped or stacked lines, is centred
        // rather than edge-aligned.
        if (textExtent > canvas.GetLabelStyle().Font().Height * 1.5f) {
            alignment = Alignment.Center;
        }
        if (canvas.LabelPlacement == 1) {
            labelX = bounds.X - canvas.LabelWidth - spacing;
            anchorX = bounds.X - spacing;
        } else if (canvas.LabelPlacement == 2) {
            labelX = bounds.Right + spacing;
            anchorX = bounds.Right + spacing;
            alignment = Alignment.Left;
        } else if (canvas.LabelPlacement == 3) {
            if (opposite) {
                labelX = axisPosition + spacing;
                anchorX = axisPosition + spacing;
                alignment = Alignment.Left;
            } else {
                labelX = axisPosition - spacing - canvas.LabelWidth;
                anchorX = axisPosition - spacing;
            }
        }

        // With labels between tick marks each category gets its own step. Otherwise labels sit on
        // the ticks, so there are count-1 gaps, at least 1. Example: height 200 and count 5 give
        // step 50, or step 40 between ticks.
        if (canvas.IsBetweenTickMarks() || plotArea.RequiresBetweenTickMarks()) {
            divisions = count;
        } else {
            divisions = count - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }
        step = (double)bounds.Height / (double)divisions;
        style = canvas.GetLabelStyle();
        if (canvas.GetAxisGroup() != AxisGroup.Primary) {
            roots = plotArea.GetLabelTree().GetSecondaryRoots();
            levels = plotArea.GetLabelTree().GetSecondaryLevels();
        } else {
            roots = plotArea.GetLabelTree().GetPrimaryRoots();
            levels = plotArea.GetLabelTree().GetPrimaryLevels();
        }
        // Number formats taken from the tree roots are used only when the style is linked to the
        // source and a root exists.
        useItemFormat = style.LinkedToSource() && roots.Count > 0;

        for (int index = 0; index < count; index++) {
            // Not between ticks, labelY works out to bottom - index*step, so the label sits on a
            // tick. Between ticks it moves a further half step to the middle of the category.
            // Example: bottom 200, step 40, index 0 gives labelY 180 and tickY 160.
            double offset = (index + 1) * step;
            if (canvas.IsBetweenTickMarks() || canvas.GetPlotArea().RequiresBetweenTickMarks()) {
                offset += step / 2d;
            }
            float tickY;
            float labelY;
            if (canvas.IsReversed()) {
                tickY = (float)(bounds.Y + (index + 1) * step);
                labelY = (float)(bounds.Y + offset - step);
            } else {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
                labelY = (float)(bounds.Y + bounds.Height - offset + step);
            }

            // Labels are drawn only every GetLabelInterval categories and only where a category
            // value exists.
            if (canvas.LabelPlacement != 0 && index % canvas.GetLabelInterval() == 0 && index < canvas.Categories.Count) {
                string text;
                Color color = style.Color();
                if (useItemFormat) {
                    // Roots past the end of the list fall back to an empty format with no explicit
                    // number format.
                    string numberFormat = index < roots.Count ? ((LabelItem)roots[index]).GetNumberFormat() : "";
                    bool hasNumberFormat = index < roots.Count ? ((LabelItem)roots[index]).HasNumberFormat() : false;
                    text = TextFormatter.FormatLabel(plotArea.GetWorkbook(), canvas.Categories[index], numberFormat, hasNumberFormat);
                    color = TextFormatter.ResolveColor(canvas.Categories[index], numberFormat, color);
                } else {
                    text = FormatCategoryText(canvas, canvas.Categories[index]);
                    color = TextFormatter.ResolveColor(canvas.Categories[index], style.Label(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY - halfHeight, canvas.LabelWidth, canvas.LabelHeight);
                // Only rotations of exactly 0 or 90 are boxed and aligned. Any other angle, -90
                // included, is drawn about the anchor point instead.
                if (style.Rotation() == 0 || style.Rotation() == 90) {
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.Rotation(), style.Font(), color, alignment, Alignment.Center);
                } else {
                    DrawAngledText(context, text, new PointF(anchorX, labelY), new SizeF(canvas.LabelWidth, canvas.LabelHeight), style.Rotation(), style.Font(), color, canvas.GetTextDirection());
                }
            }

            // On the first category the starting edge of the axis gets a separator. Its tick mark
            // is shifted half a tick-interval span and drawn only if that point still lies inside
            // bounds.
            if (index == 0) {
                float lineY = canvas.IsReversed() ? bounds.Y : bounds.Bottom;
                if (lineY >= bounds.Y && lineY <= bounds.Y + bounds.Height) {
                    RenderSpan(context, canvas, opposite, axisPosition, lineY);
                }
                float headerY = lineY;
                if (canvas.IsReversed()) {
                    // Reversed axes grow downward from bounds.Y, so the shift is upward here and
                    // downward below.
                    headerY -= (float)(step * canvas.GetTickInterval() / 2d);
                } else {
                    headerY += (float)(step * canvas.GetTickInterval() / 2d);
                }
                if (headerY >= bounds.Y && headerY <= bounds.Y + bounds.Height) {
                    DrawItemHeaders(context, canvas, opposite, axisPosition, headerY, bounds);
                }
            }

            // A separator closes each group of GetTickInterval categories. The tick mark goes half
            // a group back from it, at the group's middle. Example: step 50, interval 1, bottom
            // 200, index 0 gives a separator at 150 and a tick at 175.
            if ((index + 1) % canvas.GetTickInterval() == 0) {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height) {
                    RenderSpan(context, canvas, opposite, axisPosition, tickY);
                }
                float nextHeaderY = tickY;
                if (canvas.IsReversed()) {
                    nextHeaderY -= (float)(step * canvas.GetTickInterval() / 2d);
                } else {
                    nextHeaderY += (float)(step * canvas.GetTickInterval() / 2d);
                }
                if (nextHeaderY >= bounds.Y && nextHeaderY <= bounds.Y + bounds.Height) {
                    DrawItemHeaders(context, canvas, opposite, axisPosition, nextHeaderY, bounds);
                }
            }
        }

        // The level columns need label-tree levels, at least one root, and a visible placement.
        if (levels == null || levels.Length <= 0 || roots.Count <= 0 || canvas.LabelPlacement == 0) {
            return;
        }
        // Leaves room for one spacing gap per level plus one, so the columns clear the category
        // labels.
        levelWidth = spacing * (levels.Length + 1);
        rightToLeft = false;
        lineStart = bounds.X;
        if (canvas.LabelPlacement == 1) {
            labelX = bounds.X - canvas.TextWidth - levelWidth;
            rightToLeft = true;
            lineStart = bounds.X;
        } else if (canvas.LabelPlacement == 2) {
            labelX = bounds.Right + levelWidth + canvas.TextWidth;
            rightToLeft = false;
            lineStart = bounds.Right;
        } else if (canvas.LabelPlacement == 3) {
            if (opposite) {
                labelX = axisPosition + levelWidth + canvas.TextWidth;
                rightToLeft = false;
            } else {
                labelX = axisPosition - levelWidth - canvas.TextWidth;
                rightToLeft = true;
            }
            lineStart = axisPosition;
        }
        // Level columns start stacking groups from the axis's first edge: the top edge when
        // reversed, the bottom otherwise.
        if (canvas.IsReversed()) {
            lineEnd = bounds.Y;
        } else {
            lineEnd = bounds.Bottom;
        }
        DrawItemColumns(context, levels, rightToLeft, canvas, style, step, bounds, spacing, lineStart, labelX, lineEnd);
    }
    /// <summary>
    /// Draws one column per level. Within a column the groups stack from rowY, each leaves*step
    /// tall, with the text centred on its span and a separator at each group's start. The last
    /// group's end gets a separator after the loop. rowY goes back to its start for each column,
    /// and columnX moves by the last measured text width plus spacing; an empty level moves it by
    /// spacing alone.
    /// </summary>
    private static void DrawItemColumns(RenderContext context, ArrayList[] levels, bool toRight, ChartCanvas canvas, ChartLabelStyle style, double step, Rectangle bounds, float spacing, float lineStart, float columnX, float rowY) {
        PlotArea2 plotArea = canvas.GetPlotArea();
        float startY = rowY;

        for (int level = 0; level < levels.Length; level++) {
            Size size = new Size(0, 0);
            IList items = levels[level];
            for (int index = 0; index < items.Count; index++) {
                LabelItem item = (LabelItem)items[index];
                int leaves = CountLeaves((CellCollection)item);
                // Example: groups of 2 and 3 leaves at step 50 span 100 and 150. From bottom 200
                // their text centres fall at 150 and 25.
                float height = (float)(leaves * step);
                string text = TextFormatter.FormatLabel(plotArea.GetWorkbook(), item.GetValue(), item.GetNumberFormat(), item.HasNumberFormat());

                RenderContext measureContext = canvas.GetPlotArea().GetRenderContext();
                Font font = style.Font();
                // Measured at 90 degrees, so Width is the column's thickness and Height runs along
                // the axis.
                size = TextMeasurer.MeasureText(measureContext, text, 90, font, new SizeF(bounds.Size.Width, (float)bounds.Size.Height), Alignment.Center, Alignment.Center);

                float textX;
                // When the flag is true the text starts at columnX and columns advance to larger
                // x. Otherwise the text ends at columnX and columns advance to smaller x.
                if (toRight) {
                    textX = columnX;
                } else {
                    textX = columnX - size.Width;
                }
                float textY;
                if (canvas.IsReversed()) {
                    textY = rowY + height / 2f - size.Height / 2;
                } else {
                    // size.Height / 2 is integer division, so an odd pixel height rounds down.
                    textY = rowY - height / 2f - size.Height / 2;
                }

                RectangleF textBounds = new RectangleF(textX, textY, (float)size.Width, (float)size.Height);
                DrawRotatedText(context, Rectangle.Round(textBounds), text, 90, style.Font(), style.Color(), Alignment.Center, Alignment.Bottom);
                canvas.GetTickRenderer().DrawLine(lineStart, rowY, columnX, rowY);

                // Child separators are drawn only when minor tick marks are enabled. They run from
                // lineStart to past this group's text.
                if (canvas.GetMinorTickMark() != LabelPosition.None && item.GetChildren() != null) {
                    float childX;
                    if (toRight) {
                        childX = columnX + (spacing + size.Width);
                    } else {
                        childX = columnX - (spacing + size.Width);
                    }
                    DrawItemList(context, item.GetChildren(), lineStart, childX, rowY, canvas, step);
                }

                if (canvas.IsReversed()) {
                    rowY += height;
                } else {
                    rowY -= height;
                }
            }

            canvas.GetTickRenderer().DrawLine(lineStart, rowY, columnX, rowY);
            rowY = startY;
            if (toRight) {
                columnX = columnX + size.Width + spacing;
            } else {
                columnX = columnX - size.Width - spacing;
            }
        }
    }
    /// <summary>
    /// rowY moves past each child's span before that child's line is drawn, so every line marks the
    /// far boundary of a child. The starting boundary is left to the caller's separator.
    /// </summary>
    private static void DrawItemList(RenderContext context, ItemList items, float lineStart, float lineEnd, float startY, ChartCanvas canvas, double step) {
        float y = startY;
        for (int index = 0; index < items.Count; index++) {
            LabelItem item = (LabelItem)items.GetItem(index);
            int leaves = CountLeaves((CellCollection)item);
            float height = (float)(leaves * step);
            if (canvas.IsReversed()) {
                y += height;
            } else {
                y -= height;
            }
            canvas.GetTickRenderer().DrawLine(lineStart, y, lineEnd, y);
        }
    }
    /// <summary>
    /// Draws a tick mark at y from the axis line toward greater x, toward smaller x, or both. Cross
    /// gives both sides. Inside and Outside pick one side from opposite, and the choice is swapped
    /// when the axis returned by ResolveSubobject has CrossesAtMax set. Any other mark value draws
    /// nothing.
    /// </summary>
    private static void DrawItemHeaders(RenderContext context, ChartCanvas canvas, bool opposite, float axisPosition, float y, Rectangle bounds) {
        ChartCanvas crossAxis = ResolveSubobject(canvas);
        bool drawAfter = false, drawBefore = false;
        switch (canvas.GetMajorTickMark()) {
        case LabelPosition.Cross:
            drawAfter = true;
            drawBefore = true;
            break;
        case LabelPosition.Inside:
            drawAfter = true;
            if (opposite) {
                drawAfter = false;
                drawBefore = true;
            }
            if (crossAxis.CrossesAtMax) {
                if (opposite) {
                    drawAfter = true;
                    drawBefore = false;
                } else {
                    drawAfter = false;
                    drawBefore = true;
                }
            }
            break;
        case LabelPosition.Outside:
            drawBefore = true;
            if (opposite) {
                drawBefore = false;
                drawAfter = true;
            }
            if (crossAxis.CrossesAtMax) {
                if (opposite) {
                    drawAfter = false;
                    drawBefore = true;
                } else {
                    drawAfter = true;
                    drawBefore = false;
                }
            }
            break;
        }
        if (drawAfter) {
            canvas.GetTickRenderer().DrawLine(axisPosition, y, axisPosition + canvas.GetTickLength(), y);
        }
        if (drawBefore) {
            canvas.GetTickRenderer().DrawLine(axisPosition - canvas.GetTickLength(), y, axisPosition, y);
        }
    }
}
