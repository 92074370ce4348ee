/*
 * Draws a vertical category axis: the axis line, category labels, major and minor tick marks, and
 * multi-level group labels with their separator lines. The public Layout entry checks the bounds,
 * hands series axes to LayoutBars, and chooses a label column from pointCount and mirrored. It
 * then splits bounds.Height into equal steps and walks the categories top-down when IsLooping is
 * true and bottom-up otherwise. Tick marks go through DrawUnderline and the six-argument Layout
 * overload; group labels go through the level overload, which recurses into child lists via the
 * seven-argument overload. Every line is drawn through the effect's Timeline.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout {
    /// <summary>
    /// Entry point: categoryCount sets how many bands bounds.Height is divided into, and axisX is
    /// the x coordinate of the axis line.
    /// </summary>
    internal static void Layout(RenderContext context, AnimationEffect6 effect, bool mirrored, float axisX, Rectangle bounds, int categoryCount) {
        if (ShapeLayoutHelper.IsDegenerateRectangle(bounds)) {
            return;
        }
        // Series axes use bar layout instead, so none of the category logic below runs for them.
        if (effect.GetAxisKind() == AxisKind.Series) {
            LayoutBars(context, effect, mirrored, axisX, bounds);
            return;
        }
        effect.Timeline().DrawLine(axisX, bounds.Y, axisX, bounds.Bottom);
        PrintLayout layout = effect.Slide();
        float labelX = 0f;
        float anchorX = 0f;
        float fontSize = effect.KeyFrames().GetDefaultSpacing().Size;
        // labelGap is two font-size scalings plus the alpha level, and it is used in two places.
        // It is the distance between the axis or plot edge and the labels, and below it is the
        // spacing between grouping levels.
        float labelGap = ScaleByZeroPointFour(fontSize) + ScaleByZeroPointTwoEight(fontSize) + effect.KeyFrames().GetAlphaLevel();
        float halfHeight = effect.scaleY / 2f;
        TextAlignment alignment = TextAlignment.Right;
        float labelExtent = 0f;
        // Only 0° and ±90° set a label extent. Other angles leave it at 0, which keeps Right
        // alignment. With a default spacing height of 10, an extent of 16 exceeds 15, so labels
        // are centred.
        if (effect.KeyFrames().Rotation() == 0) {
            labelExtent = effect.scaleY;
        } else if (Math.Abs(effect.KeyFrames().Rotation()) == 90) {
            labelExtent = effect.scaleX;
        }
        if (labelExtent > effect.KeyFrames().GetDefaultSpacing().Height * 1.5f) {
            alignment = TextAlignment.Center;
        }
        // pointCount picks the label column. 1 places it left of the plot, 2 places it right of
        // the plot, and 3 places it beside the axis on the side given by mirrored. Any other value
        // leaves labelX at 0.
        if (effect.pointCount == 1) {
            labelX = bounds.X - effect.skewX - labelGap;
            anchorX = bounds.X - labelGap;
        } else if (effect.pointCount == 2) {
            labelX = bounds.Right + labelGap;
            anchorX = bounds.Right + labelGap;
            alignment = TextAlignment.Left;
        } else if (effect.pointCount == 3) {
            if (mirrored) {
                labelX = axisX + labelGap;
                anchorX = axisX + labelGap;
                alignment = TextAlignment.Left;
            } else {
                labelX = axisX - labelGap - effect.skewX;
                anchorX = axisX - labelGap;
            }
        }
        int divisions;
        // In between mode (cross-between or a modified layout) each category gets its own band;
        // otherwise categories sit on boundaries and there are n-1 gaps. A single category is
        // clamped to 1 division so the division below cannot divide by zero. Example: height 300
        // with 4 categories gives a step of 75 between and 100 on.
        if (effect.IsCrossBetween() || layout.IsModified()) {
            divisions = categoryCount;
        } else {
            divisions = categoryCount - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }
        double step = (double)bounds.Height / (double)divisions;
        ShapeTextFormat format = effect.KeyFrames();
        ArrayList items;
        ArrayList[] levels;
        if (effect.Kind() == 0) {
            items = layout.GetPageList().GetItems();
            levels = layout.GetPageList().GetLevels();
        } else {
            items = layout.GetPageList().GetSecondaryItems();
            levels = layout.GetPageList().GetSecondaryLevels();
        }
        bool useItemFormat = format.HasLabels() && items.Count > 0;
        for (int index = 0; index < categoryCount; index++) {
            // labelTop works out to index*step from the axis start, plus half a step in between
            // mode. Example: step 75, index 0, between mode gives offset 112.5, so labelTop is
            // bounds.Y+37.5, the middle of the first band.
            double offset = (index + 1) * step;
            if (effect.IsCrossBetween() || effect.Slide().IsModified()) {
                offset += step / 2d;
            }
            float tickY;
            float labelTop;
            float anchorY;
            if (effect.IsLooping()) {
                tickY = (float)(bounds.Y + (index + 1) * step);
                labelTop = (float)(bounds.Y + offset - step);
                anchorY = (float)(bounds.Y + offset - step);
            } else {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * step);
                labelTop = (float)(bounds.Y + bounds.Height - offset + step);
                anchorY = (float)(bounds.Y + bounds.Height - offset + step);
            }
            // A label is drawn only if labels are visible, the index is a multiple of FrameCount,
            // and a value exists for it. Indexes past pathPoints are skipped.
            if (effect.pointCount != 0 && index % effect.FrameCount() == 0 && index < effect.pathPoints.Count) {
                string text = "";
                Color color = format.ForeColor();
                // Per-item formats apply only where an item exists at this index. Indexes beyond
                // the item list fall back to an empty format code and are treated as not
                // source-linked.
                if (useItemFormat) {
                    string formatCode = index < items.Count ? ((LabelItem2)items[index]).NumberFormat() : "";
                    bool linked = index < items.Count ? ((LabelItem2)items[index]).IsSourceLinked() : false;
                    text = TextBlockRenderer.FormatCellValue(effect.pathPoints[index], formatCode, linked);
                    color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], formatCode, color);
                } else {
                    text = FormatCellValue(effect, effect.pathPoints[index]);
                    color = TextBlockRenderer.ParseColorOrDefault(effect.pathPoints[index], format.Caption(), color);
                }
                // Subtracting halfHeight centres the box vertically on labelTop.
                RectangleF labelRect = new RectangleF(labelX, labelTop - halfHeight, effect.skewX, effect.rotation);
                // 0° and 90° are drawn in a box using the chosen alignment; every other angle is
                // anchored at the anchor point instead.
                if (format.Rotation() == 0 || format.Rotation() == 90) {
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, format.Rotation(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
                } else {
                    DrawAngledText(context, text, new PointF(anchorX, anchorY), new SizeF(effect.skewX, effect.rotation), format.Rotation(), format.GetDefaultSpacing(), color, effect.Group());
                }
            }
            // Loop ticks start one step in from the axis start, so the first category also draws
            // the start tick. It then draws the minor tick half a LoopLimit span beyond the start.
            if (index == 0) {
                float firstY = effect.IsLooping() ? bounds.Y : bounds.Bottom;
                if (firstY >= bounds.Y && firstY <= bounds.Y + bounds.Height) {
                    DrawUnderline(context, effect, mirrored, axisX, firstY);
                }
                float midY = firstY;
                if (effect.IsLooping()) {
                    // Example: step 50 with LoopLimit 2 moves the minor tick 50 px from the start.
                    midY -= (float)(step * effect.LoopLimit() / 2d);
                } else {
                    midY += (float)(step * effect.LoopLimit() / 2d);
                }
                if (midY >= bounds.Y && midY <= bounds.Y + bounds.Height) {
                    Layout(context, effect, mirrored, axisX, midY, bounds);
                }
            }
            // A major tick is drawn after every LoopLimit categories, and a minor tick half a span
            // further on. The range checks drop marks outside bounds, such as the minor tick past
            // the last boundary.
            if ((index + 1) % effect.LoopLimit() == 0) {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height) {
                    DrawUnderline(context, effect, mirrored, axisX, tickY);
                }
                float nextY = tickY;
                if (effect.IsLooping()) {
                    nextY -= (float)(step * effect.LoopLimit() / 2d);
                } else {
                    nextY += (float)(step * effect.LoopLimit() / 2d);
                }
                if (nextY >= bounds.Y && nextY <= bounds.Y + bounds.Height) {
                    Layout(context, effect, mirrored, axisX, nextY, bounds);
                }
            }
        }
        // Group levels are skipped when there are no levels, no items, or labels are hidden.
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || effect.pointCount == 0) {
            return;
        }
        // The outer column is pushed past the primary labels (scaleX) plus one labelGap per level
        // and one extra. When extendRight is true the levels lie left of the axis, and each later
        // level moves right toward it.
        float levelsWidth = labelGap * (levels.Length + 1);
        bool extendRight = false;
        float lineStart = bounds.X;
        if (effect.pointCount == 1) {
            labelX = bounds.X - effect.scaleX - levelsWidth;
            extendRight = true;
        } else if (effect.pointCount == 2) {
            labelX = bounds.Right + levelsWidth + effect.scaleX;
            lineStart = bounds.Right;
        } else if (effect.pointCount == 3) {
            if (mirrored) {
                labelX = axisX + levelsWidth + effect.scaleX;
            } else {
                labelX = axisX - levelsWidth - effect.scaleX;
                extendRight = true;
            }
            lineStart = axisX;
        }
        float levelsY = effect.IsLooping() ? bounds.Y : bounds.Bottom;
        Layout(context, levels, extendRight, effect, format, step, bounds, labelGap, lineStart, labelX, levelsY);
    }

    /// <summary>
    /// Each level is walked along the same span. Every entry is given count×unit pixels, shows its
    /// rotated text centred in that span, and gets a separator line at its starting edge.
    /// </summary>
    private static void Layout(RenderContext context, ArrayList[] levels, bool extendRight, AnimationEffect6 effect, ShapeTextFormat format, double unit, Rectangle bounds, float gap, float lineStart, float levelX, float startY) {
        float y = startY;
        for (int level = 0; level < levels.Length; level++) {
            // size stays zero for an empty level, so that level only shifts the column by gap.
            Size size = new Size(0, 0);
            IList entries = levels[level];
            for (int index = 0; index < entries.Count; index++) {
                LabelItem2 item = (LabelItem2)entries[index];
                // Example: a count of 3 with a unit of 40 gives a span of 120 px, so the label is
                // centred 60 px from y.
                int count = SumItemCounts((EffectEntry)item);
                float extent = (float)(count * unit);
                string text = TextBlockRenderer.FormatCellValue(item.Value(), item.NumberFormat(), item.IsSourceLinked());
                size = TextMeasurer3.MeasureText(effect.Slide().GetRenderer(), text, 90, format.GetDefaultSpacing(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
                float textX = extendRight ? levelX : levelX - size.Width;
                float textY;
                if (effect.IsLooping()) {
                    textY = y + extent / 2f - size.Height / 2;
                } else {
                    textY = y - extent / 2f - size.Height / 2;
                }
                RectangleF textRect = new RectangleF(textX, textY, size.Width, size.Height);
                DrawRotatedText(context, Rectangle.Round(textRect), text, 90, format.GetDefaultSpacing(), format.ForeColor(), TextAlignment.Center, TextAlignment.Top);
                effect.Timeline().DrawLine(lineStart, y, levelX, y);
                // Child separators are drawn in the column just beyond this entry's text.
                if (effect.RepeatMode() != Alignment6.None && item.Children() != null) {
                    float childX = extendRight ? levelX + (gap + size.Width) : levelX - (gap + size.Width);
                    Layout(context, item.Children(), lineStart, childX, y, effect, unit);
                }
                if (effect.IsLooping()) {
                    y += extent;
                } else {
                    y -= extent;
                }
            }
            // This closes the level with a line at the end of its last entry.
            effect.Timeline().DrawLine(lineStart, y, levelX, y);
            // Every level covers the same full axis span, so y returns to the start. The next
            // column then moves by the width measured for this level's last entry plus gap.
            y = startY;
            levelX = extendRight ? levelX + size.Width + gap : levelX - size.Width - gap;
        }
    }

    /// <summary>
    /// y is advanced by each child's span before its line is drawn, so the lines mark where the
    /// children end. The parent's own line already covers the start.
    /// </summary>
    private static void Layout(RenderContext context, ItemList items, float startX, float endX, float startY, AnimationEffect6 effect, double unit) {
        float y = startY;
        for (int index = 0; index < items.Count; index++) {
            LabelItem2 item = (LabelItem2)(object)items.GetItem(index);
            int count = SumItemCounts((EffectEntry)item);
            float extent = (float)(count * unit);
            if (effect.IsLooping()) {
                y += extent;
            } else {
                y -= extent;
            }
            effect.Timeline().DrawLine(startX, y, endX, y);
        }
    }

    /// <summary>
    /// Decides which side(s) of the axis a tick is drawn on. Cross draws both sides. Inside draws
    /// after, or before when mirrored, and Outside is the opposite. When the ancestor frame's
    /// needsRefresh is set, Inside and Outside each swap to the other side. Any other mode draws
    /// nothing.
    /// </summary>
    private static void Layout(RenderContext context, AnimationEffect6 effect, bool mirrored, float tickX, float tickY, Rectangle bounds) {
        AnimationEffect6 frame = FindAncestorFrame(effect);
        bool drawAfter = false;
        bool drawBefore = false;
        switch (effect.RestartMode()) {
            case Alignment6.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Alignment6.Inside:
                drawAfter = true;
                if (mirrored) {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (frame.needsRefresh) {
                    if (mirrored) {
                        drawAfter = true;
                        drawBefore = false;
                    } else {
                        drawAfter = false;
                        drawBefore = true;
                    }
                }
                break;
            case Alignment6.Outside:
                drawBefore = true;
                if (mirrored) {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (frame.needsRefresh) {
                    if (mirrored) {
                        drawAfter = false;
                        drawBefore = true;
                    } else {
                        drawAfter = true;
                        drawBefore = false;
                    }
                }
                break;
        }
        // Tick length uses the same font-size scaling that also contributes to labelGap.
        float length = ScaleByZeroPointTwoEight(effect.KeyFrames().GetDefaultSpacing().Size);
        if (drawAfter) {
            effect.Timeline().DrawLine(tickX, tickY, tickX + length, tickY);
        }
        if (drawBefore) {
            effect.Timeline().DrawLine(tickX - length, tickY, tickX, tickY);
        }
    }
}
