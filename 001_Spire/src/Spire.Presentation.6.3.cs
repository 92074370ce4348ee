/*
 * Draws a horizontal category axis: the axis line, its category labels, its tick marks and, when
 * the data has them, its multi-level labels. Value axes are passed to LayoutColumn instead.
 * PaintItems splits the bounds width into equal slots, one step per category. It walks the
 * categories, places each label by LabelPosition and rotation, and calls DrawTopBorder for major
 * ticks and DrawBottomBorder for minor ticks. The two tick methods decide the tick direction the
 * same way and differ only in which tick-mark setting they read and in tick length. Label offsets
 * and tick lengths both scale with the axis font size.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine {
    internal static void PaintItems(RenderContext context, AxisRange axis, bool flipped, float crossPosition, Rectangle bounds, int count, bool levelFlag) {
        float labelTop;
        TextAlignment levelAlignment;
        float labelOffset, labelY;
        ChartModel2 chartData;
        TextFormat format;
        ArrayList entries;
        ArrayList[] levels;
        bool useEntryFormats;
        int divisions;
        double step;
        SizeF labelArea;
        float lastMajorTick, lastMinorTick;
        float levelsHeight, levelBase, levelStart;
        bool levelsAbove;

        // Nothing is drawn, not even the axis line, when CheckRectangleSize reports true for the
        // bounds.
        if (GeometryHelper.CheckRectangleSize(bounds)) {
            return;
        }
        if (axis.GetAxisKind() == AxisKind.Value) {
            LayoutColumn(context, axis, flipped, crossPosition, bounds);
            return;
        }
        // The axis line runs across the full bounds width at crossPosition, so crossPosition is a
        // y coordinate.
        StrokeDrawing.DrawSegment(context, bounds.X, crossPosition, bounds.Right, crossPosition, axis.GetLineFormat());
        labelTop = 0f;
        levelAlignment = TextAlignment.Top;
        labelOffset = axis.GetTextFormat().GetAlphaLevel();
        if (axis.LabelPosition != 0) {
            float fontSize = axis.GetTextFormat().GetDefaultSpacing().Size;
            // When labels are shown, the offset grows by both tick lengths (the same scalings
            // DrawTopBorder and DrawBottomBorder use), so labels clear the longest tick.
            labelOffset += ScaleTo40Percent(fontSize) + ScaleTo28Percent(fontSize);
        }
        labelY = 0f;
        // LabelPosition 0 hides labels, 1 puts them below bounds, 2 above bounds, and 3 beside
        // crossPosition on the side chosen by flipped; any other value leaves labelTop and labelY
        // at 0.
        if (axis.LabelPosition == 1) {
            labelTop = bounds.Bottom + labelOffset;
            labelY = bounds.Bottom + labelOffset;
        } else if (axis.LabelPosition == 2) {
            levelAlignment = TextAlignment.Bottom;
            // labelTop subtracts LabelHeight so the label box ends labelOffset above the edge,
            // while labelY stays at that offset line for ellipsized drawing.
            labelTop = bounds.Y - labelOffset - axis.LabelHeight;
            labelY = bounds.Y - labelOffset;
        } else if (axis.LabelPosition == 3) {
            if (flipped) {
                labelTop = crossPosition - labelOffset - axis.LabelHeight;
                labelY = crossPosition - labelOffset;
                levelAlignment = TextAlignment.Bottom;
            } else {
                labelTop = crossPosition + labelOffset;
                labelY = crossPosition + labelOffset;
            }
        }

        chartData = axis.GetChartData();
        chartData.GetLabelData();
        format = axis.GetTextFormat();
        // A non-zero axis group reads the secondary label and level lists, and group 0 reads the
        // primary ones.
        if ((int)axis.GetAxisGroup() != 0) {
            entries = chartData.GetLabelData().GetSecondaryLabels();
            levels = chartData.GetLabelData().GetSecondaryLevels();
        } else {
            entries = chartData.GetLabelData().GetPrimaryLabels();
            levels = chartData.GetLabelData().GetPrimaryLevels();
        }
        // Per-entry format codes and date flags are used when the format is source-linked or when
        // multi-level data exists, but only if entries is non-empty.
        useEntryFormats = false;
        if (format.IsSourceLinked() && entries.Count > 0) {
            useEntryFormats = true;
        }
        if (levels != null && levels.Length > 0 && entries.Count > 0) {
            useEntryFormats = true;
        }

        // Between-category axes give each category a full slot; otherwise there are count-1
        // intervals, clamped to 1 so a single category does not divide by zero. For width 400 and
        // count 5 this gives a step of 80 in the first case and 100 in the second.
        if (axis.IsBetweenCategories() || chartData.CentersOnCategories()) {
            divisions = count;
        } else {
            divisions = count - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }
        step = (double)bounds.Width / divisions;
        labelArea = new SizeF(axis.LabelWidth, axis.LabelHeight);
        // -1 marks that no tick has been drawn yet, so the first major and minor ticks pass the
        // spacing test.
        lastMajorTick = -1f;
        lastMinorTick = -1f;

        for (int index = 0; index < count; index++) {
            // centerOffset is the distance to the end of slot index, pulled back half a step when
            // categories sit on tick points. With step 100 and index 0 it is 50; between
            // categories with step 80 it is 80.
            double centerOffset = (index + 1) * step;
            if (!axis.IsBetweenCategories() && !axis.GetChartData().CentersOnCategories()) {
                centerOffset -= step / 2d;
            }
            float tickX, slotLeft, labelCenterX;
            // Reversed axes mirror all three positions from the right edge of the bounds.
            if (axis.IsReversed()) {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                slotLeft = (float)(bounds.X + bounds.Width - centerOffset);
                labelCenterX = (float)(bounds.X + bounds.Width - centerOffset + step / 2d);
            } else {
                // tickX is the end of the slot, and labelCenterX is half a step before
                // centerOffset. With step 100, X 0, index 0 and categories on ticks, slotLeft is
                // -50 and the label centers at 0, on the first category point.
                tickX = (float)(bounds.X + (index + 1) * step);
                slotLeft = (float)(bounds.X + centerOffset - step);
                labelCenterX = (float)(bounds.X + centerOffset - step / 2d);
            }

            // A label is drawn only when labels are shown, the index is a multiple of the label
            // interval and a category exists at that index.
            if (axis.LabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Categories.Count) {
                string text = "";
                Color color = format.ForeColor();
                if (useEntryFormats) {
                    // Categories beyond the end of entries fall back to an empty format code and a
                    // non-date value.
                    string formatCode = index < entries.Count ? ((LabelEntry)entries[index]).GetFormatCode() : "";
                    bool isDate = index < entries.Count ? ((LabelEntry)entries[index]).IsDateValue() : false;
                    text = TextLayoutHelper.FormatValue(axis.Categories[index], formatCode, isDate);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.Categories[index], formatCode, color);
                } else {
                    text = FormatCellValue(axis, axis.Categories[index]);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.Categories[index], format.Caption(), color);
                }

                float labelHeight = axis.LabelHeight;
                Size textSize = TextMeasurer.MeasureRotatedText(context, text, format.GetRotation(), format.GetDefaultSpacing(), labelArea, TextAlignment.Center, TextAlignment.Center);
                // The label box shrinks to the measured text height when the text is shorter than
                // LabelHeight, but never grows past it.
                if (textSize.Height < axis.LabelHeight) {
                    labelHeight = textSize.Height;
                }
                // The box is LabelWidth wide and centered on slotLeft plus half a step.
                RectangleF labelRect = new RectangleF((float)(slotLeft + step / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, labelHeight);
                int rotation = format.GetRotation();
                // Only 0 and ±90 degrees are drawn into a box; any other angle goes to
                // DrawEllipsizedText, anchored at labelCenterX and labelY with the axis overflow
                // mode.
                if (rotation == 0 || rotation == 90 || rotation == -90) {
                    if (rotation == 90 || rotation == -90) {
                        Size rotatedSize = TextMeasurer.MeasureRotatedText(context, text, rotation, format.GetDefaultSpacing(), labelRect.Size, TextAlignment.Center, TextAlignment.Center);
                        SizeF wrappedSize = TextMeasurer.MeasureWrappedText(context, text, format.GetDefaultSpacing(), new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(slotLeft + step / 2d - rotatedSize.Width / 2), labelTop, rotatedSize.Width, rotatedSize.Height);
                        // For vertical text, the box is moved up by half the gap between its
                        // rotated height and the wrapped width measured with width and height
                        // swapped.
                        rotatedRect.Y -= (rotatedSize.Height - wrappedSize.Width) / 2f;
                        DrawRotatedText(context, Rectangle.Round(rotatedRect), text, rotation, format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
                    } else {
                        DrawRotatedText(context, Rectangle.Round(labelRect), text, rotation, format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
                    }
                } else {
                    DrawEllipsizedText(context, text, new PointF(labelCenterX, labelY), new SizeF(axis.LabelWidth, labelHeight), rotation, format.GetDefaultSpacing(), color, axis.GetOverflowMode());
                }
            }

            // Loop ticks sit at slot ends, so the first pass also draws the major tick at the
            // starting edge (right when reversed) and tries a minor tick half a tick interval
            // outside it.
            if (index == 0) {
                float edge = axis.IsReversed() ? bounds.Right : bounds.X;
                if (edge >= bounds.X && edge <= bounds.X + bounds.Width) {
                    DrawTopBorder(context, axis, flipped, edge, crossPosition, bounds);
                }
                float minorEdge = edge;
                if (axis.IsReversed()) {
                    minorEdge += (float)(step * axis.GetTickInterval() / 2d);
                } else {
                    minorEdge -= (float)(step * axis.GetTickInterval() / 2d);
                }
                if (minorEdge > bounds.X && minorEdge < bounds.X + bounds.Width) {
                    DrawBottomBorder(context, axis, flipped, minorEdge, crossPosition, bounds);
                }
            }

            // Every tick-interval-th slot end gets a major tick. For example, with interval 2,
            // step 50 and X 0, index 1 puts a major tick at 100 and a minor tick at 50. A tick
            // that lies within half the stroke width of the previous one of its kind is skipped.
            if ((index + 1) % axis.GetTickInterval() == 0) {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width
                    && Math.Abs(lastMajorTick - tickX) > axis.GetLineFormat().GetStroke().GetWidth() / 2f) {
                    DrawTopBorder(context, axis, flipped, tickX, crossPosition, bounds);
                    lastMajorTick = tickX;
                }
                float minorTick = tickX;
                if (axis.IsReversed()) {
                    minorTick += (float)(step * axis.GetTickInterval() / 2d);
                } else {
                    minorTick -= (float)(step * axis.GetTickInterval() / 2d);
                }
                // Minor ticks must lie strictly inside the bounds, while major ticks may sit on
                // the edges.
                if (minorTick > bounds.X && minorTick < bounds.X + bounds.Width
                    && Math.Abs(lastMinorTick - minorTick) > axis.GetLineFormat().GetStroke().GetWidth() / 2f) {
                    DrawBottomBorder(context, axis, flipped, minorTick, crossPosition, bounds);
                    lastMinorTick = minorTick;
                }
            }
        }

        // Multi-level labels are laid out only when levels and entries exist and labels are shown.
        if (levels == null || levels.Length <= 0 || entries.Count <= 0 || axis.LabelPosition == 0) {
            return;
        }
        // Each level plus one extra band takes one labelOffset of height.
        levelsHeight = (levels.Length + 1) * labelOffset;
        IList firstLevel = levels[0];
        // This needs a non-empty first level. Its first entry, measured unrotated, supplies a
        // height that position 3 uses to pull labelTop back toward the axis.
        LabelEntry firstEntry = (LabelEntry)firstLevel[0];
        string firstText = TextLayoutHelper.FormatValue(firstEntry.GetValue(), firstEntry.GetFormatCode(), firstEntry.IsDateValue());
        Size firstSize = TextMeasurer.MeasureRotatedText(axis.GetChartData().GetRenderContext(), firstText, 0, format.GetDefaultSpacing(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
        levelBase = 0f;
        levelsAbove = true;
        // Positions 1 and 2 push the levels past the bounds edge by levelsHeight plus LevelGap.
        // levelBase records the edge or cross line the levels hang from, and levelsAbove records
        // the side.
        if (axis.LabelPosition == 1) {
            labelTop = bounds.Bottom + levelsHeight + axis.LevelGap;
            levelBase = bounds.Bottom;
            levelsAbove = false;
        } else if (axis.LabelPosition == 2) {
            labelTop = bounds.Y - levelsHeight - axis.LevelGap;
            levelBase = bounds.Y;
            levelsAbove = true;
        } else if (axis.LabelPosition == 3) {
            if (flipped) {
                labelTop = crossPosition - levelsHeight - axis.LevelGap + firstSize.Height;
                levelsAbove = true;
            } else {
                labelTop = crossPosition + levelsHeight + axis.LevelGap - firstSize.Height;
                levelsAbove = false;
            }
            levelBase = crossPosition;
        }
        // Level layout starts at the same edge as the categories and reuses the same step, so
        // level spans line up with category slots.
        levelStart = axis.IsReversed() ? bounds.Right : bounds.X;
        LayoutNodes(context, levels, levelStart, labelTop, labelOffset, levelsAbove, axis, step, format, levelAlignment, levelBase, bounds, levelFlag);
    }
    /// <summary>
    /// Draws one major tick at x on the line y. Cross draws both ways. Inside points up, or down
    /// when flipped, and Outside does the opposite. A cross axis at its maximum swaps the choice,
    /// and any other tick-mark value draws nothing.
    /// </summary>
    private static void DrawTopBorder(RenderContext context, AxisRange axis, bool flipped, float x, float y, Rectangle bounds) {
        float tickLength;
        AxisRange crossAxis;
        bool drawUp, drawDown;
        Alignment6 tickMark;

        // Only CrossesAtMaximum is read from the resolved axis.
        crossAxis = ResolveStyle(axis);
        drawUp = false;
        drawDown = false;
        tickMark = axis.GetMajorTickMark();
        switch (tickMark) {
        case Alignment6.Cross:
            drawUp = true;
            drawDown = true;
            break;
        case Alignment6.Inside:
            drawUp = true;
            if (flipped) {
                drawUp = false;
                drawDown = true;
            }
            if (crossAxis.CrossesAtMaximum) {
                if (flipped) {
                    drawUp = true;
                    drawDown = false;
                } else {
                    drawUp = false;
                    drawDown = true;
                }
            }
            break;
        case Alignment6.Outside:
            drawDown = true;
            if (flipped) {
                drawDown = false;
                drawUp = true;
            }
            if (crossAxis.CrossesAtMaximum) {
                if (flipped) {
                    drawUp = false;
                    drawDown = true;
                } else {
                    drawUp = true;
                    drawDown = false;
                }
            }
            break;
        }
        // Major ticks use the larger font-size scaling, which also sets the first part of the
        // label offset in PaintItems.
        tickLength = ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        if (drawUp) {
            StrokeDrawing.DrawSegment(context, x, y - tickLength, x, y, axis.GetLineFormat());
        }
        if (drawDown) {
            StrokeDrawing.DrawSegment(context, x, y, x, y + tickLength, axis.GetLineFormat());
        }
    }
    /// <summary>
    /// Draws one minor tick with the same direction rules as DrawTopBorder, but reads the minor
    /// tick-mark setting instead.
    /// </summary>
    private static void DrawBottomBorder(RenderContext context, AxisRange axis, bool flipped, float x, float y, Rectangle bounds) {
        float tickLength;
        AxisRange crossAxis;
        bool drawUp, drawDown;
        Alignment6 tickMark;

        crossAxis = ResolveStyle(axis);
        drawUp = false;
        drawDown = false;
        tickMark = axis.GetMinorTickMark();
        switch (tickMark) {
        case Alignment6.Cross:
            drawUp = true;
            drawDown = true;
            break;
        case Alignment6.Inside:
            drawUp = true;
            if (flipped) {
                drawUp = false;
                drawDown = true;
            }
            if (crossAxis.CrossesAtMaximum) {
                if (flipped) {
                    drawUp = true;
                    drawDown = false;
                } else {
                    drawUp = false;
                    drawDown = true;
                }
            }
            break;
        case Alignment6.Outside:
            drawDown = true;
            if (flipped) {
                drawDown = false;
                drawUp = true;
            }
            if (crossAxis.CrossesAtMaximum) {
                if (flipped) {
                    drawUp = false;
                    drawDown = true;
                } else {
                    drawUp = true;
                    drawDown = false;
                }
            }
            break;
        }
        // Minor ticks use the smaller font-size scaling, so they stay shorter than major ticks
        // drawn at the same font.
        tickLength = ScaleTo28Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        if (drawUp) {
            StrokeDrawing.DrawSegment(context, x, y - tickLength, x, y, axis.GetLineFormat());
        }
        if (drawDown) {
            StrokeDrawing.DrawSegment(context, x, y, x, y + tickLength, axis.GetLineFormat());
        }
    }
}
