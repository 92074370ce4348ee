/*
 * Draws tick marks and category labels for chart axes. DrawTree places major ticks along a
 * horizontal span, spacing them by the axis major unit scaled to pixels. DrawNode draws a vertical
 * category axis: the axis line, one label per category slot and ticks every tick-mark-skip slots.
 * When the category data has level lists, it passes control to DrawLevel, which draws rotated
 * group labels and separator lines per level and calls DrawLabels for child boundaries. A reversed
 * axis makes every position run down from the top edge instead of up from the bottom.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Draws major ticks at axisPosition from start to end; drawBefore ticks extend toward smaller
    /// y and drawAfter ticks toward larger y.
    /// </summary>
    private static void DrawTree(RenderContext3 context, ValueAxis axis, bool isRightSide, float axisPosition, float start, float end, Rectangle bounds)
    {
        if (axis.GetMajorTickMark() == FillKind3.None)
        {
            return;
        }

        ValueAxis labelStyle = ResolveLabelStyle(axis);
        bool drawBefore = false;
        bool drawAfter = false;
        FillKind3 tickMark = axis.GetMajorTickMark();
        switch (tickMark)
        {
            // Inside and Outside each pick one direction from isRightSide, and IsOpposite then
            // swaps that direction; any other tick kind leaves both flags false.
            case FillKind3.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case FillKind3.Inside:
                drawBefore = true;
                if (isRightSide)
                {
                    drawBefore = false;
                    drawAfter = true;
                }

                if (labelStyle.IsOpposite)
                {
                    if (!isRightSide)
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
            case FillKind3.Outside:
                drawAfter = true;
                if (isRightSide)
                {
                    drawAfter = false;
                    drawBefore = true;
                }

                if (labelStyle.IsOpposite)
                {
                    if (isRightSide)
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

        // Converts the major unit to pixels, e.g. unit 10 on a 0 to 50 range over 200 px gives a
        // 40 px step.
        float step = (float)(axis.GetMajorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float first;
        if (!axis.IsReversed())
        {
            first = start;
        }
        else
        {
            // A reversed axis starts at end and walks backwards with a negated step.
            first = end;
            step = -step;
        }

        float position = first;
        float tickLength = GetTickLength(axis.GetTextStyle().GetFont().Size);
        // The do-while draws at least one tick; a zero step stops after that one, and the loop
        // ends once the position leaves [start, end].
        do
        {
            if (drawBefore)
            {
                PenFactory.DrawLine(context, position, axisPosition, position, axisPosition - tickLength, axis.GetLineFormat());
            }

            if (drawAfter)
            {
                PenFactory.DrawLine(context, position, axisPosition, position, axisPosition + tickLength, axis.GetLineFormat());
            }

            position += step;
        }
        while (step != 0 && start <= position && position <= end);
    }

    /// <summary>
    /// Returns at once for an empty plot area; a label position of None is handled entirely by
    /// DrawRows.
    /// </summary>
    internal static void DrawNode(RenderContext3 context, ValueAxis axis, bool isRightSide, float axisPosition, Rectangle plotArea, int categoryCount)
    {
        if (MathUtil.IsEmpty(plotArea))
        {
            return;
        }

        if (axis.GetLabelPosition() == LabelPosition.None)
        {
            DrawRows(context, axis, isRightSide, axisPosition, plotArea);
            return;
        }

        PenFactory.DrawLine(context, axisPosition, plotArea.Y, axisPosition, plotArea.Bottom, axis.GetLineFormat());
        ChartModel2 chart = axis.GetChart();
        float labelX = 0f;
        float textX = 0f;
        float fontSize = axis.GetTextStyle().GetFont().Size;
        // Labels sit past the tick gap, the tick length and the style's label offset.
        float gap = GetTickGap(fontSize) + GetTickLength(fontSize) + axis.GetTextStyle().GetLabelOffset();
        float halfLabelHeight = axis.LabelHeight / 2f;
        TextAlignment alignment = TextAlignment.Right;
        float labelExtent = 0f;
        // Only rotations 0 and ±90 set an extent; other rotations keep the extent at 0, so they
        // never switch to centred alignment.
        if (axis.GetTextStyle().GetRotation() == 0)
        {
            labelExtent = axis.LabelHeight;
        }
        else if (Math.Abs(axis.GetTextStyle().GetRotation()) == 90)
        {
            labelExtent = axis.LabelWidth;
        }

        if (labelExtent > axis.GetTextStyle().GetFont().Height * 1.5f)
        {
            alignment = TextAlignment.Center;
        }

        // LabelPlacement 1 puts labels left of the plot area, 2 right of it, and 3 beside the axis
        // on the side given by isRightSide; 0 leaves both x values at 0 and no labels are drawn.
        if (axis.LabelPlacement == 1)
        {
            labelX = plotArea.X - axis.LabelBoxWidth - gap;
            textX = plotArea.X - gap;
        }
        else if (axis.LabelPlacement == 2)
        {
            labelX = plotArea.Right + gap;
            textX = plotArea.Right + gap;
            alignment = TextAlignment.Left;
        }
        else if (axis.LabelPlacement == 3)
        {
            if (!isRightSide)
            {
                labelX = axisPosition - gap - axis.LabelBoxWidth;
                textX = axisPosition - gap;
            }
            else
            {
                labelX = axisPosition + gap;
                textX = axisPosition + gap;
                alignment = TextAlignment.Left;
            }
        }

        int slotCount = 0;
        // Centred categories get one slot each; otherwise ticks sit on category boundaries, so n
        // categories span n - 1 slots, with a floor of 1 so a single category still has a height
        // to divide.
        if (axis.IsCrossBetween() || chart.IsCategoryCentered())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: height 300 with 4 categories gives 75 px per slot when centred and 100 px
        // otherwise.
        double step = (double)plotArea.Height / (double)slotCount;
        TextStyle2 style = axis.GetTextStyle();
        ArrayList items;
        ArrayList[] levels;
        // A nonzero category kind reads the secondary category lists, otherwise the primary ones.
        if ((int)axis.GetCategoryKind() != 0)
        {
            items = chart.GetCategoryData().GetSecondaryItems();
            levels = chart.GetCategoryData().GetSecondaryLevels();
        }
        else
        {
            items = chart.GetCategoryData().GetPrimaryItems();
            levels = chart.GetCategoryData().GetPrimaryLevels();
        }

        bool useItemFormats = false;
        // Per-item number formats are used only when the style is linked to source and there are
        // items to read them from.
        if (style.IsLinkedToSource() && items.Count > 0)
        {
            useItemFormats = true;
        }

        for (int index = 0; index < categoryCount; index++)
        {
            // In centred mode the extra half step moves the label anchor to the middle of its
            // slot.
            double labelOffset = (index + 1) * step;
            if (axis.IsCrossBetween() || axis.GetChart().IsCategoryCentered())
            {
                labelOffset += step / 2d;
            }

            float tickY;
            float labelTop;
            float textY;
            if (!axis.IsReversed())
            {
                // Example, not reversed, bottom at 400, step 75, centred, index 0: tickY is 325
                // and labelTop is 400 - 112.5 + 75 = 362.5, the middle of the first slot.
                tickY = (float)(plotArea.Y + plotArea.Height - (index + 1) * step);
                labelTop = (float)(plotArea.Y + plotArea.Height - labelOffset + step);
                textY = (float)(plotArea.Y + plotArea.Height - labelOffset + step);
            }
            else
            {
                tickY = (float)(plotArea.Y + (index + 1) * step);
                labelTop = (float)(plotArea.Y + labelOffset - step);
                textY = (float)(plotArea.Y + labelOffset - step);
            }

            // Labels are drawn only when a placement is set, on every tick-label-skip-th category,
            // and only for indexes that have a category value.
            if (axis.LabelPlacement != 0 && index % axis.GetTickLabelSkip() == 0 && index < axis.CategoryValues.Count)
            {
                string text = "";
                Color color = style.GetColor();
                if (useItemFormats)
                {
                    // Indexes beyond the item list fall back to an empty format with no source
                    // format.
                    string format = index < items.Count ? ((ChartDataPoint2)items[index]).GetNumberFormat() : "";
                    bool hasSourceFormat = index < items.Count ? ((ChartDataPoint2)items[index]).HasSourceFormat() : false;
                    text = TableCellPainter.FormatValue(axis.CategoryValues[index], format, hasSourceFormat);
                    color = TableCellPainter.ParseColorValue(axis.CategoryValues[index], format, color);
                }
                else
                {
                    text = FormatAxisValue(axis, axis.CategoryValues[index]);
                    color = TableCellPainter.ParseColorValue(axis.CategoryValues[index], style.GetNumberFormat(), color);
                }

                // The label box is centred vertically on labelTop using half of LabelHeight.
                RectangleF labelBounds = new RectangleF(labelX, labelTop - halfLabelHeight, axis.LabelBoxWidth, axis.LabelBoxHeight);
                // Rotations 0 and 90 draw into the rounded box; every other angle, -90 included,
                // goes through trimmed text anchored at textX, textY.
                if (style.GetRotation() == 0 || style.GetRotation() == 90)
                {
                    DrawLabel(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
                }
                else
                {
                    DrawTrimmedText(context, text, new PointF(textX, textY), new SizeF(axis.LabelWidth, axis.LabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetTrimming());
                }
            }

            // The first iteration also draws the tick at the axis base edge, the bottom, or the
            // top when reversed, which no (index + 1) tick covers.
            if (index == 0)
            {
                float firstTickY = !axis.IsReversed() ? plotArea.Bottom : plotArea.Y;
                if (firstTickY >= plotArea.Y && firstTickY <= plotArea.Y + plotArea.Height)
                {
                    DrawAxisLine(context, axis, isRightSide, axisPosition, firstTickY);
                }

                // Offsets half a tick interval from the base tick; the range check drops any
                // position that falls outside the plot area.
                float firstMinorY = firstTickY;
                if (axis.IsReversed())
                {
                    firstMinorY -= (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                else
                {
                    firstMinorY += (float)(step * axis.GetTickMarkSkip() / 2d);
                }

                if (firstMinorY >= plotArea.Y && firstMinorY <= plotArea.Y + plotArea.Height)
                {
                    DrawNode(context, axis, isRightSide, axisPosition, firstMinorY, plotArea);
                }
            }

            // Example: with a tick-mark skip of 2 and step 75, index 1 draws a tick at bottom -
            // 150 and the overload call at bottom - 75, halfway back to the base tick.
            if ((index + 1) % axis.GetTickMarkSkip() == 0)
            {
                if (tickY >= plotArea.Y && tickY <= plotArea.Y + plotArea.Height)
                {
                    DrawAxisLine(context, axis, isRightSide, axisPosition, tickY);
                }

                float minorY = tickY;
                if (axis.IsReversed())
                {
                    minorY -= (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                else
                {
                    minorY += (float)(step * axis.GetTickMarkSkip() / 2d);
                }

                if (minorY >= plotArea.Y && minorY <= plotArea.Y + plotArea.Height)
                {
                    DrawNode(context, axis, isRightSide, axisPosition, minorY, plotArea);
                }
            }
        }

        // Multi-level labels need level lists, items and a label placement; otherwise drawing ends
        // here.
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.LabelPlacement == 0)
        {
            return;
        }

        // Reserves one gap per level plus one, so each level column is separated from the next by
        // a gap.
        float levelsWidth = gap * (levels.Length + 1);
        bool onLeftSide = false;
        // lineStart is where level separator lines begin: the plot area edge for placements 1 and
        // 2, the axis for placement 3.
        float lineStart = plotArea.X;
        if (axis.LabelPlacement == 1)
        {
            labelX = plotArea.X - axis.LabelWidth - levelsWidth;
            onLeftSide = true;
            lineStart = plotArea.X;
        }
        else if (axis.LabelPlacement == 2)
        {
            labelX = plotArea.Right + levelsWidth + axis.LabelWidth;
            onLeftSide = false;
            lineStart = plotArea.Right;
        }
        else if (axis.LabelPlacement == 3)
        {
            if (!isRightSide)
            {
                labelX = axisPosition - levelsWidth - axis.LabelWidth;
                onLeftSide = true;
            }
            else
            {
                labelX = axisPosition + levelsWidth + axis.LabelWidth;
                onLeftSide = false;
            }

            lineStart = axisPosition;
        }

        // Level spans are stacked from the base edge, the same edge the first category starts
        // from.
        float levelY = axis.IsReversed() ? plotArea.Y : plotArea.Bottom;
        DrawLevel(context, levels, onLeftSide, axis, style, step, plotArea, gap, lineStart, labelX, levelY);
    }

    /// <summary>
    /// Walks each level's items and gives each a vertical span of its nested item count times step,
    /// drawing a rotated label centred in the span and a line at the span start; levelY is restored
    /// to the base edge before each new level.
    /// </summary>
    private static void DrawLevel(RenderContext3 context, ArrayList[] levels, bool onLeftSide, ValueAxis axis, TextStyle2 style, double step, Rectangle bounds, float gap, float lineStart, float levelX, float levelY)
    {
        float startY = levelY;
        for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
        {
            Size textSize = new Size(0, 0);
            IList items = levels[levelIndex];
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                ChartDataPoint2 item = (ChartDataPoint2)items[itemIndex];
                int nestedCount = CountNestedItems(item);
                float extent = (float)(nestedCount * step);
                string text = TableCellPainter.FormatValue(item.GetValue(), item.GetNumberFormat(), item.HasSourceFormat());
                textSize = TextMeasurer.MeasureText(axis.GetChart().GetRenderContext(), text, 90, style.GetFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
                // On the left side the label starts at levelX; otherwise it ends there.
                float textX = onLeftSide ? levelX : levelX - textSize.Width;
                float textY;
                if (axis.IsReversed())
                {
                    // Centres the label on its span, e.g. levelY 400, extent 150, height 20 gives
                    // textY 400 - 75 - 10 = 315 when not reversed.
                    textY = levelY + extent / 2f - textSize.Height / 2;
                }
                else
                {
                    textY = levelY - extent / 2f - textSize.Height / 2;
                }

                RectangleF textBounds = new RectangleF(textX, textY, textSize.Width, textSize.Height);
                DrawLabel(context, Rectangle.Round(textBounds), text, 90, style.GetFont(), style.GetColor(), TextAlignment.Center, TextAlignment.Top);
                PenFactory.DrawLine(context, lineStart, levelY, levelX, levelY, axis.GetLineFormat());
                // Child boundary lines are drawn only when minor tick marks are enabled and the
                // item has children, and they reach past this level's label by one gap.
                if (axis.GetMinorTickMark() != FillKind3.None && item.GetChildren() != null)
                {
                    float childX = onLeftSide ? levelX + (gap + textSize.Width) : levelX - (gap + textSize.Width);
                    DrawLabels(context, item.GetChildren(), lineStart, childX, levelY, axis, step);
                }

                if (axis.IsReversed())
                {
                    levelY += extent;
                }
                else
                {
                    levelY -= extent;
                }
            }

            // Closes the last span of the level with a line at the final levelY.
            PenFactory.DrawLine(context, lineStart, levelY, levelX, levelY, axis.GetLineFormat());
            levelY = startY;
            // The next level column moves by the last item's measured width plus gap, rightward on
            // the left side and leftward otherwise; an empty level moves by gap alone.
            if (onLeftSide)
            {
                levelX = levelX + textSize.Width + gap;
            }
            else
            {
                levelX = levelX - textSize.Width - gap;
            }
        }
    }

    /// <summary>
    /// Draws one line per child at the far end of that child's span, from lineStart to lineEnd,
    /// advancing y before drawing.
    /// </summary>
    private static void DrawLabels(RenderContext3 context, IItemList children, float lineStart, float lineEnd, float startY, ValueAxis axis, double step)
    {
        float y = startY;
        for (int index = 0; index < children.Count; index++)
        {
            ChartDataPoint2 child = (ChartDataPoint2)children.GetItem(index);
            int nestedCount = CountNestedItems(child);
            float extent = (float)(nestedCount * step);
            // Example, not reversed, startY 400, step 50, children spanning 2 and 3 items: lines
            // at 300 and 150.
            if (axis.IsReversed())
            {
                y += extent;
            }
            else
            {
                y -= extent;
            }

            PenFactory.DrawLine(context, lineStart, y, lineEnd, y, axis.GetLineFormat());
        }
    }
}
