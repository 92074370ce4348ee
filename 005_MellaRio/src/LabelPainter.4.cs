internal partial struct LabelPainter {
    /// <summary>
    /// Draws the axis line at axisPos across bounds, then walks every category slot. It draws the
    /// labels that pass the interval filter, plus the tick and connector marks. When multi-level
    /// label data exists and Placement is non-zero, it passes the computed slot width and offsets
    /// to LayoutColumns for the outer levels.
    /// </summary>
    internal static void LayoutTreeLevel(RenderContext context, ChartCanvas canvas, bool mirrored, float axisPos, System.Drawing.Rectangle bounds, int pointCount, bool wrap) {
        float labelTop;
        Alignment alignment;
        float offset, textY;
        PlotArea2 plotArea;
        ChartLabelStyle style;
        System.Collections.ArrayList items;
        System.Collections.ArrayList[] levels;
        LabelItem firstItem;
        bool showLabels, useItems;
        int slots, count;
        double slotWidth;
        System.Drawing.SizeF labelSize;
        float lastTick, lastConnector;
        int index;
        float tickX, cellX, textX;
        double cellOffset;
        string text;
        System.Drawing.Color color;
        string formatCode;
        bool linked;
        float textHeight;
        System.Drawing.Size measured;
        System.Drawing.RectangleF textRect;
        Alignment horizontal = default(Alignment), vertical = default(Alignment);
        System.Drawing.Size rotatedSize;
        System.Drawing.SizeF lineSize;
        System.Drawing.RectangleF rotatedRect;
        float edgeX, connectorX, midX, levelSpan;
        System.Drawing.Size levelSize;
        float baseLine;
        bool above;
        float startX;
        System.Collections.IList firstLevel;
        LabelItem firstLevelItem;
        string levelText;
        // An empty rectangle means there is no room to lay anything out, so nothing is drawn, not
        // even the axis line.
        if (MathHelper.IsEmptyRectangle(bounds)) {
            return;
        }
        // Nested date fields are handled entirely by LayoutNodes, so none of the slot logic below
        // applies to them.
        if (canvas.Field() == DateField.Nested) {
            LayoutNodes(context, canvas, mirrored, axisPos, bounds);
            return;
        }
        canvas.AxisLine().DrawLine((float) bounds.X, axisPos, (float) bounds.Right, axisPos);
        labelTop = 0f;
        alignment = Alignment.Default;
        offset = canvas.LabelStyle().Offset();
        // Placement 0 never draws labels (see the label test in the loop and the early return
        // after it). For the other placements, the tick length and gap are added so that labels
        // clear the tick marks.
        if (canvas.Placement != 0) {
            offset += canvas.TickLength() + canvas.LabelGap();
        }
        textY = 0f;
        // Case 1 puts labels below bounds and case 2 puts them above, shifted up by LabelHeight.
        // Case 3 hangs labels off the axis line, and mirrored flips them to above it. The Near
        // alignment set here is passed on to LayoutColumns.
        switch (canvas.Placement) {
        case 1:
            labelTop = bounds.Bottom + offset;
            textY = bounds.Bottom + offset;
            break;
        case 2:
            alignment = Alignment.Near;
            labelTop = bounds.Y - offset - canvas.LabelHeight;
            textY = bounds.Y - offset;
            break;
        case 3:
            if (mirrored) {
                labelTop = axisPos - offset - canvas.LabelHeight;
                textY = axisPos - offset;
                alignment = Alignment.Near;
            } else {
                labelTop = axisPos + offset;
                textY = axisPos + offset;
            }
            break;
        }
        plotArea = canvas.PlotArea();
        plotArea.Labels();
        style = canvas.LabelStyle();
        // GroupingMode 0 reads the primary label lists; any other value reads the secondary ones.
        if ((int) canvas.GroupingMode() == 0) {
            items = plotArea.Labels().PrimaryItems();
            levels = plotArea.Labels().PrimaryLevels();
        } else {
            items = plotArea.Labels().SecondaryItems();
            levels = plotArea.Labels().SecondaryLevels();
        }
        firstItem = null;
        showLabels = true;
        if (items != null && items.Count > 0) {
            firstItem = (LabelItem) items[0];
            // If the first item has null or empty text, all labels are suppressed, unless empty
            // labels are ignored or LabelInterval is not positive.
            if (!canvas.IgnoreEmptyLabels() && canvas.LabelInterval() > 0 && (firstItem.Text() == null || firstItem.Text().Equals(""))) {
                showLabels = false;
            }
        }
        useItems = false;
        // Per-item format codes are used when the style is source-linked or multi-level data
        // exists. Either way, items must be non-empty.
        if (style.IsSourceLinked() && items != null && items.Count > 0) {
            useItems = true;
        }
        if (levels != null && levels.Length > 0 && items != null && items.Count > 0) {
            useItems = true;
        }
        slots = 0;
        count = pointCount;
        if (canvas.HasPointCount) {
            count = (int) canvas.PointCount();
        }
        // Between-tick layouts give each category its own slot. Otherwise categories sit on ticks,
        // so there are count - 1 gaps, with a floor of 1 so that a single category does not divide
        // by zero. For example, width 400 and count 5 gives 80 between ticks, or 100 on ticks.
        if (canvas.IsBetweenTicks() || plotArea.CrossBetween()) {
            slots = count;
        } else {
            slots = count - 1;
            if (slots == 0) {
                slots = 1;
            }
        }
        slotWidth = (double) bounds.Width / slots;
        labelSize = new System.Drawing.SizeF(canvas.LabelWidth, canvas.LabelHeight);
        lastTick = -1f;
        lastConnector = -1f;
        for (index = 0; index < count; index++) {
            // Between ticks with slotWidth 80 and index 0, cellOffset is 80, so cellX = X and the
            // label centre is X + 40. On ticks with slotWidth 100, cellOffset is 50, so cellX = X
            // - 50 and the label is centred on the first tick at X.
            cellOffset = (index + 1) * slotWidth;
            if (!canvas.IsBetweenTicks() && !canvas.PlotArea().CrossBetween()) {
                cellOffset -= slotWidth / 2d;
            }
            // Reversed axes mirror the same offsets from the right edge. For example, between
            // ticks, index 0 centres its label at Right - 40.
            if (canvas.IsReversed()) {
                tickX = (float) (bounds.X + bounds.Width - (index + 1) * slotWidth);
                cellX = (float) (bounds.X + bounds.Width - cellOffset);
                textX = (float) (bounds.X + bounds.Width - cellOffset + slotWidth / 2d);
            } else {
                tickX = (float) (bounds.X + (index + 1) * slotWidth);
                cellX = (float) (bounds.X + cellOffset - slotWidth);
                textX = (float) (bounds.X + cellOffset - slotWidth / 2d);
            }
            // Labels are drawn only for indexes that are multiples of LabelInterval and that have
            // a matching category.
            if (canvas.Placement != 0 && index % canvas.LabelInterval() == 0 && index < canvas.Categories.Count && showLabels) {
                if (useItems) {
                    // An index past the end of items falls back to an empty format code and no
                    // source link.
                    formatCode = index < items.Count ? ((LabelItem) items[index]).FormatCode() : "";
                    linked = index < items.Count && ((LabelItem) items[index]).IsLinked();
                    text = TextFormatter.FormatLabel(plotArea.NumberFormat(), canvas.Categories[index], formatCode, linked);
                    color = TextFormatter.ResolveColor(canvas.Categories[index], formatCode, style.Color());
                } else {
                    text = FormatCategoryLabel(canvas, canvas.Categories[index]);
                    color = TextFormatter.ResolveColor(canvas.Categories[index], style.Label(), style.Color());
                }
                // The label height is the smaller of the measured text height and LabelHeight.
                textHeight = canvas.LabelHeight;
                measured = TextMeasurer.MeasureText(context, text, style.Rotation(), style.Font(), labelSize, Alignment.Center, Alignment.Center);
                if (measured.Height < canvas.LabelHeight) {
                    textHeight = measured.Height;
                }
                // The label box is LabelWidth wide and centred on the slot centre, cellX +
                // slotWidth / 2.
                textRect = new System.Drawing.RectangleF((float) (cellX + slotWidth / 2d - canvas.LabelWidth / 2f), labelTop, canvas.LabelWidth, textHeight);
                // Angles beyond ±90 are folded back. The value 1000 becomes 0, and others are
                // reduced modulo 90, e.g. 135 to 45 and -120 to -30. Because the style object
                // itself is updated, later iterations see the folded value.
                if (System.Math.Abs(style.Rotation()) > 90) {
                    if (style.Rotation() == 1000) {
                        style.Rotation(0);
                    } else {
                        style.Rotation(style.Rotation() % 90);
                    }
                }
                // Horizontal and vertical text are drawn clipped into a box. Any other angle goes
                // through DrawAngledText, anchored at textX and textY.
                if (style.Rotation() == 0 || style.Rotation() == 90 || style.Rotation() == -90) {
                    horizontal = Alignment.Center;
                    vertical = Alignment.Center;
                    if (style.Rotation() == 90 || style.Rotation() == -90) {
                        rotatedSize = TextMeasurer.MeasureText(context, text, style.Rotation(), style.Font(), textRect.Size, horizontal, vertical);
                        // The width and height are swapped because the single text line runs
                        // vertically when rotated by 90.
                        lineSize = TextMeasurer.MeasureLine(context, text, style.Font(), new System.Drawing.SizeF(textRect.Height, textRect.Width));
                        rotatedRect = new System.Drawing.RectangleF((float) (cellX + slotWidth / 2d - rotatedSize.Width / 2), labelTop, rotatedSize.Width, rotatedSize.Height);
                        // The box is raised by half of the amount its height exceeds the line
                        // length.
                        rotatedRect.Y -= (rotatedSize.Height - lineSize.Width) / 2f;
                        // A box narrower than it is tall is widened to one line height plus a
                        // pixel, so that the rotated line fits.
                        if (rotatedRect.Width < rotatedSize.Height) {
                            rotatedRect.Width = lineSize.Height + 1f;
                        }
                        DrawEllipsizedText(context, System.Drawing.Rectangle.Round(rotatedRect), text, style.Rotation(), style.Font(), color, horizontal, vertical);
                    } else {
                        DrawEllipsizedText(context, System.Drawing.Rectangle.Round(textRect), text, style.Rotation(), style.Font(), color, horizontal, vertical);
                    }
                } else {
                    DrawAngledText(plotArea.Context(), text, new System.Drawing.PointF(textX, textY), new System.Drawing.SizeF(canvas.LabelWidth, textHeight), style.Rotation(), style.Font(), color, canvas.TextOptions());
                }
            }
            // The first slot also gets a tick at the start edge, plus a connector half a tick
            // interval before it. The connector is drawn only if it falls strictly inside bounds.
            if (index == 0) {
                edgeX = canvas.IsReversed() ? bounds.Right : bounds.X;
                if (edgeX >= bounds.X && edgeX <= bounds.X + bounds.Width) {
                    DrawConnectorLines(context, canvas, mirrored, edgeX, axisPos, bounds);
                }
                connectorX = edgeX;
                if (canvas.IsReversed()) {
                    connectorX += (float) (slotWidth * canvas.TickMarkInterval() / 2d);
                } else {
                    connectorX -= (float) (slotWidth * canvas.TickMarkInterval() / 2d);
                }
                if (connectorX > bounds.X && connectorX < bounds.X + bounds.Width) {
                    DrawConnector(context, canvas, mirrored, connectorX, axisPos, bounds);
                }
            }
            // A tick closes every TickMarkInterval-th slot. For example, with an interval of 2 and
            // slotWidth 80, index 1 puts a tick at X + 160 and a connector at X + 80.
            if ((index + 1) % canvas.TickMarkInterval() == 0) {
                // Ticks closer than half the axis-line width to the previous one are skipped, so
                // coincident positions are not drawn twice. lastTick starts at -1 so that the
                // first tick passes.
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && System.Math.Abs(lastTick - tickX) > canvas.AxisLine().Width() / 2f) {
                    DrawConnectorLines(context, canvas, mirrored, tickX, axisPos, bounds);
                    lastTick = tickX;
                }
                midX = tickX;
                if (canvas.IsReversed()) {
                    midX += (float) (slotWidth * canvas.TickMarkInterval() / 2d);
                } else {
                    midX -= (float) (slotWidth * canvas.TickMarkInterval() / 2d);
                }
                if (midX > bounds.X && midX < bounds.X + bounds.Width && System.Math.Abs(lastConnector - midX) > canvas.AxisLine().Width() / 2f) {
                    DrawConnector(context, canvas, mirrored, midX, axisPos, bounds);
                    lastConnector = midX;
                }
            }
        }
        // Outer label levels are laid out only when levels and items both exist and labels are
        // placed at all.
        if (levels == null || levels.Length <= 0 || items == null || items.Count <= 0 || canvas.Placement == 0) {
            return;
        }
        // Each level takes one offset, plus one extra. For example, 2 levels with offset 10 give a
        // span of 30.
        levelSpan = (levels.Length + 1) * offset;
        firstLevel = levels[0];
        // Only the first item of the first level is measured, unrotated. Its height adjusts
        // labelTop for axis-relative placement.
        firstLevelItem = (LabelItem) firstLevel[0];
        levelText = TextFormatter.FormatLabel(plotArea.NumberFormat(), firstLevelItem.Text(), firstLevelItem.FormatCode(), firstLevelItem.IsLinked());
        levelSize = TextMeasurer.MeasureText(canvas.PlotArea().Context(), levelText, 0, style.Font(), bounds.Size, Alignment.Center, Alignment.Center);
        baseLine = 0f;
        above = true;
        // These cases mirror the earlier placement switch. They set where the level columns start,
        // the baseline they hang from, and whether they grow upward.
        switch (canvas.Placement) {
        case 1:
            labelTop = bounds.Bottom + levelSpan + canvas.LevelSpacing;
            baseLine = bounds.Bottom;
            above = false;
            break;
        case 2:
            labelTop = bounds.Y - levelSpan - canvas.LevelSpacing;
            baseLine = bounds.Y;
            above = true;
            break;
        case 3:
            if (mirrored) {
                labelTop = axisPos - levelSpan - canvas.LevelSpacing + levelSize.Height;
                above = true;
            } else {
                labelTop = axisPos + levelSpan + canvas.LevelSpacing - levelSize.Height;
                above = false;
            }
            baseLine = axisPos;
            break;
        }
        // Columns start from the right edge when the axis is reversed, matching the slot direction
        // used above.
        startX = canvas.IsReversed() ? bounds.Right : bounds.X;
        LayoutColumns(context, levels, startX, labelTop, offset, above, canvas, slotWidth, style, alignment, baseLine, bounds, wrap);
    }
    /// <summary>
    /// Draws one tick of TickLength at (x, y), going up, down or both. The direction depends on
    /// TickPosition, mirrored, and whether the crossing axis crosses at its maximum. Positions not
    /// listed draw nothing.
    /// </summary>
    private static void DrawConnectorLines(RenderContext context, ChartCanvas canvas, bool mirrored, float x, float y, System.Drawing.Rectangle bounds) {
        // Only CrossesAtMax is read from the crossing axis, and it flips the Outside and Inside
        // directions.
        ChartCanvas crossAxis = ResolveSubobject(canvas);
        bool up = false, down = false;
        LabelPosition position = canvas.TickPosition();
        switch (position) {
        case LabelPosition.Cross:
            up = true;
            down = true;
            break;
        // Outside normally goes up, and goes down when mirrored. When the crossing axis sits at
        // its maximum, both results are inverted.
        case LabelPosition.Outside:
            up = true;
            if (mirrored) {
                up = false;
                down = true;
            }
            if (crossAxis.CrossesAtMax) {
                if (mirrored) {
                    up = true;
                    down = false;
                } else {
                    up = false;
                    down = true;
                }
            }
            break;
        // Below always draws downward, whatever mirrored and the crossing axis say.
        case LabelPosition.Below:
            down = true;
            break;
        // Inside is the opposite of Outside in each of the four mirrored and CrossesAtMax
        // combinations.
        case LabelPosition.Inside:
            down = true;
            if (mirrored) {
                down = false;
                up = true;
            }
            if (crossAxis.CrossesAtMax) {
                if (mirrored) {
                    up = false;
                    down = true;
                } else {
                    up = true;
                    down = false;
                }
            }
            break;
        }
        if (up) {
            canvas.AxisLine().DrawLine(x, (y - canvas.TickLength()), x, y);
        }
        if (down) {
            canvas.AxisLine().DrawLine(x, y, x, (y + canvas.TickLength()));
        }
    }
}
