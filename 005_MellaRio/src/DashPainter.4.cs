/*
 * Draws a horizontal category axis: its line, one label per category, major and minor tick marks,
 * and any multi-level labels. DrawLabelRow splits the bounds width into equal steps from the point
 * or category count and walks the categories, working out each label cell and tick x from that
 * step. At those x positions it calls DrawGridLines for major marks and DrawBorderLines for minor
 * marks; both decide whether a mark goes above, below or through the axis line. Depth-oriented
 * axes are handed to DrawSeries, and multi-level labels are handed to LayoutColumns once the loop
 * is done.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter {
    /// <summary>
    /// Draws at y = axisY across bounds and returns early on an empty rectangle. With clip it only
    /// passes the flag on to LayoutColumns. pointCount sets the number of cells unless the axis
    /// uses its own category count.
    /// </summary>
    internal static void DrawLabelRow(RenderContext ctx, ValueAxis axis, bool opposite, float axisY, Rectangle bounds, int pointCount, bool clip) {
        if (MathUtil.IsEmptyRect(bounds)) {
            return;
        }
        if (axis.GetOrientation() == Orientation3.Depth) {
            DrawSeries(ctx, axis, opposite, axisY, bounds);
            return;
        }
        StrokeDrawer.DrawLineSegment(ctx, bounds.X, axisY, bounds.Right, axisY, axis.GetLinePen());
        float labelTop = 0f;
        TextAlignment alignment = TextAlignment.TopCenter;
        float offset = axis.GetLabelStyle().GetPadding();
        // A TickLabelPosition of 0 means no labels, so only then is the gap left at bare padding.
        // Otherwise labels clear both major and minor tick lengths.
        if (axis.TickLabelPosition != 0) {
            offset += axis.GetMajorTickLength() + axis.GetMinorTickLength();
        }
        float textTop = 0f;
        // Position 1 puts labels under bounds and position 2 puts them above it, bottom-aligned,
        // with labelTop raised by a full label height. Position 3 places them against the axis
        // line itself, above it when opposite is set and below it otherwise.
        if (axis.TickLabelPosition == 1) {
            labelTop = bounds.Bottom + offset;
            textTop = bounds.Bottom + offset;
        } else if (axis.TickLabelPosition == 2) {
            alignment = TextAlignment.BottomCenter;
            labelTop = bounds.Y - offset - axis.LabelHeight;
            textTop = bounds.Y - offset;
        } else if (axis.TickLabelPosition == 3) {
            if (opposite) {
                labelTop = axisY - offset - axis.LabelHeight;
                textTop = axisY - offset;
                alignment = TextAlignment.BottomCenter;
            } else {
                labelTop = axisY + offset;
                textTop = axisY + offset;
            }
        }

        ChartModel chart = axis.GetChart();
        chart.GetCategoryData();
        CellStyle5 style = axis.GetLabelStyle();
        ArrayList labels;
        ArrayList[] levels;
        if ((int)axis.GetLabelSource() != 0) {
            labels = chart.GetCategoryData().GetValueLabels();
            levels = chart.GetCategoryData().GetValueLabelLevels();
        } else {
            labels = chart.GetCategoryData().GetLabels();
            levels = chart.GetCategoryData().GetLabelLevels();
        }

        // Per-category number formats and date flags from the label items are used only when some
        // labels exist and either the style is source-linked or label levels are present.
        // Otherwise the style's own format applies.
        bool useLabelItems = false;
        if (style.IsSourceLinked() && labels.Count > 0) {
            useLabelItems = true;
        }
        if (levels != null && levels.Length > 0 && labels.Count > 0) {
            useLabelItems = true;
        }

        int divisions = 0;
        int count = pointCount;
        if (axis.UseCategoryCount) {
            count = (int)axis.GetCategoryCount();
        }
        // Between-tick or column layouts give each category a full cell, so count=5 over width 400
        // gives step 80. Otherwise categories sit on the ticks, which leaves count-1 gaps: count=5
        // gives step 100. A single category would give zero divisions, so it is raised to 1 to
        // avoid dividing by zero.
        if (axis.IsBetweenTickMarks() || chart.IsColumnType()) {
            divisions = count;
        } else {
            divisions = count - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        float lastMajorX = -1f;
        float lastMinorX = -1f;
        for (int index = 0; index < count; index++) {
            // On-tick layouts pull cellEnd back half a step so labels centre on the ticks. With
            // step 100 and index 0, cellEnd is 50, so cellLeft is X-50 and centerX is X. In
            // between-tick mode with step 80, index 0 gives cellLeft X, centerX X+40 and tickX
            // X+80.
            double cellEnd = (index + 1) * step;
            if (!axis.IsBetweenTickMarks() && !axis.GetChart().IsColumnType()) {
                cellEnd -= step / 2d;
            }
            float tickX;
            float cellLeft;
            float centerX;
            // A reversed axis mirrors each position from the right edge, so category 0 lands at
            // the right.
            if (axis.IsReversed()) {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                cellLeft = (float)(bounds.X + bounds.Width - cellEnd);
                centerX = (float)(bounds.X + bounds.Width - cellEnd + step / 2d);
            } else {
                tickX = (float)(bounds.X + (index + 1) * step);
                cellLeft = (float)(bounds.X + cellEnd - step);
                centerX = (float)(bounds.X + cellEnd - step / 2d);
            }

            // Labels are drawn only at multiples of the label spacing (spacing 3 labels indices 0,
            // 3, 6…) and only while a category value exists for the index.
            if (axis.TickLabelPosition != 0 && index % axis.GetLabelSpacing() == 0 && index < axis.Categories.Count) {
                string text = "";
                Color color = style.GetColor();
                if (useLabelItems) {
                    // Indices past the end of the label list fall back to an empty format and a
                    // non-date value.
                    string format = index < labels.Count ? ((LabelItem2)labels[index]).GetNumberFormat() : "";
                    bool isDate = index < labels.Count ? ((LabelItem2)labels[index]).IsDate() : false;
                    text = TextFormatter.FormatLabel(axis.GetChart().GetWorkbook(), axis.Categories[index], format, isDate);
                    color = TextFormatter.GetFormatColor(axis.Categories[index], format, color);
                } else {
                    text = FormatCellValue(axis, axis.Categories[index]);
                    color = TextFormatter.GetFormatColor(axis.Categories[index], style.GetNumberFormat(), color);
                }

                // The label box height is the measured text height, capped at the axis
                // LabelHeight.
                float textHeight = axis.LabelHeight;
                Size measured = TextMeasurer.MeasureText(ctx, text, style.GetRotation(), style.GetFont(), labelSize, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < axis.LabelHeight) {
                    textHeight = measured.Height;
                }
                RectangleF labelRect = new RectangleF((float)(cellLeft + step / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, textHeight);
                // Rotations of 0 and ±90 go through DrawRotatedText, 255 is drawn flat with
                // DrawString, and every other angle uses DrawClippedText anchored at the cell
                // centre.
                if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90) {
                    TextAlignment horizontal = TextAlignment.Center;
                    TextAlignment vertical = TextAlignment.Center;
                    if (style.GetRotation() == 90 || style.GetRotation() == -90) {
                        Size rotatedSize = TextMeasurer.MeasureText(ctx, text, style.GetRotation(), style.GetFont(), labelRect.Size, horizontal, vertical);
                        // The text is measured in a box with width and height swapped, so
                        // textSize.Width is the length of the rotated text. The rotated box is
                        // moved up by half the gap between its height and that length.
                        SizeF textSize = TextMeasurer.MeasureString(ctx, text, style.GetFont(), new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(cellLeft + step / 2d - rotatedSize.Width / 2), labelTop, rotatedSize.Width, rotatedSize.Height);
                        rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        DrawRotatedText(ctx, Rectangle.Round(rotatedRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
                    } else {
                        DrawRotatedText(ctx, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
                    }
                } else if (style.GetRotation() != 255) {
                    DrawClippedText(ctx, text, new PointF(centerX, textTop), new SizeF(axis.LabelWidth, textHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextOptions());
                } else {
                    TextMeasurer.DrawString(ctx, text, style.GetFont(), color, centerX, labelTop, axis.LabelWidth, axis.LabelHeight);
                }
            }

            // The loop only draws ticks at the right edge of each cell, so the leading edge gets
            // its major mark here. The first minor mark goes half a major interval before that
            // edge and is drawn only if it falls strictly inside bounds.
            if (index == 0) {
                float firstX = axis.IsReversed() ? bounds.Right : bounds.X;
                if (firstX >= bounds.X && firstX <= bounds.X + bounds.Width) {
                    DrawGridLines(ctx, axis, opposite, firstX, axisY, bounds);
                }
                float firstMinorX = firstX;
                if (axis.IsReversed()) {
                    firstMinorX += (float)(step * axis.GetTickMarkSpacing() / 2d);
                } else {
                    firstMinorX -= (float)(step * axis.GetTickMarkSpacing() / 2d);
                }
                if (firstMinorX > bounds.X && firstMinorX < bounds.X + bounds.Width) {
                    DrawBorderLines(ctx, axis, opposite, firstMinorX, axisY, bounds);
                }
            }

            // Major marks fall at every GetTickMarkSpacing-th cell edge. A mark is skipped if it
            // lies within half the pen width of the last one drawn, so marks do not stack on top
            // of each other.
            if ((index + 1) % axis.GetTickMarkSpacing() == 0) {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width
                    && Math.Abs(lastMajorX - tickX) > axis.GetLinePen().GetStroke().GetWidth() / 2f) {
                    DrawGridLines(ctx, axis, opposite, tickX, axisY, bounds);
                    lastMajorX = tickX;
                }
                // The minor mark sits halfway back to the previous major mark. With step 100 and
                // spacing 2, a major mark at X+200 gets a minor mark at X+100.
                float minorX = tickX;
                if (axis.IsReversed()) {
                    minorX += (float)(step * axis.GetTickMarkSpacing() / 2d);
                } else {
                    minorX -= (float)(step * axis.GetTickMarkSpacing() / 2d);
                }
                if (minorX > bounds.X && minorX < bounds.X + bounds.Width
                    && Math.Abs(lastMinorX - minorX) > axis.GetLinePen().GetStroke().GetWidth() / 2f) {
                    DrawBorderLines(ctx, axis, opposite, minorX, axisY, bounds);
                    lastMinorX = minorX;
                }
            }
        }

        // Multi-level labels need levels, at least one label, and visible tick labels.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.TickLabelPosition == 0) {
            return;
        }
        // Each level takes one offset of height, plus one extra offset. The first item of the
        // first level is formatted and measured to get a single row height, which position 3 uses
        // to adjust labelTop.
        float levelsHeight = (levels.Length + 1) * offset;
        IList firstLevel = levels[0];
        LabelItem2 firstItem = (LabelItem2)firstLevel[0];
        string sampleText = TextFormatter.FormatLabel(axis.GetChart().GetWorkbook(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsDate());
        Size levelSize = TextMeasurer.MeasureText(axis.GetChart().GetRenderContext(), sampleText, 0, style.GetFont(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
        float levelAnchor = 0f;
        bool levelsAbove = true;
        if (axis.TickLabelPosition == 1) {
            labelTop = bounds.Bottom + levelsHeight + axis.LabelOffset;
            levelAnchor = bounds.Bottom;
            levelsAbove = false;
        } else if (axis.TickLabelPosition == 2) {
            labelTop = bounds.Y - levelsHeight - axis.LabelOffset;
            levelAnchor = bounds.Y;
            levelsAbove = true;
        } else if (axis.TickLabelPosition == 3) {
            if (opposite) {
                labelTop = axisY - levelsHeight - axis.LabelOffset + levelSize.Height;
                levelsAbove = true;
            } else {
                labelTop = axisY + levelsHeight + axis.LabelOffset - levelSize.Height;
                levelsAbove = false;
            }
            levelAnchor = axisY;
        }
        // Levels are laid out from the same edge that category 0 starts at, which is the right
        // edge when the axis is reversed.
        float levelStart = axis.IsReversed() ? bounds.Right : bounds.X;
        LayoutColumns(ctx, levels, levelStart, labelTop, offset, levelsAbove, axis, step, style, alignment, levelAnchor, bounds, clip);
    }

    /// <summary>
    /// Draws a major tick mark of GetMajorTickLength at x; "up" runs from y minus the length to y.
    /// The axis returned by ResolveCellFormat supplies CrossesAtMax.
    /// </summary>
    private static void DrawGridLines(RenderContext ctx, ValueAxis axis, bool opposite, float x, float y, Rectangle bounds) {
        ValueAxis format = ResolveCellFormat(axis);
        bool up = false;
        bool down = false;
        // Cross draws both directions and None draws neither. Inside goes up by default and down
        // when opposite is set; CrossesAtMax swaps that choice. Outside is the mirror image of
        // Inside.
        switch (axis.GetMajorTickMark()) {
        case Alignment3.Cross:
            up = true;
            down = true;
            break;
        case Alignment3.Inside:
            up = true;
            if (opposite) {
                up = false;
                down = true;
            }
            if (format.CrossesAtMax) {
                if (opposite) {
                    up = true;
                    down = false;
                } else {
                    up = false;
                    down = true;
                }
            }
            break;
        case Alignment3.None:
            break;
        case Alignment3.Outside:
            down = true;
            if (opposite) {
                down = false;
                up = true;
            }
            if (format.CrossesAtMax) {
                if (opposite) {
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
            StrokeDrawer.DrawLineSegment(ctx, x, y - axis.GetMajorTickLength(), x, y, axis.GetLinePen());
        }
        if (down) {
            StrokeDrawer.DrawLineSegment(ctx, x, y, x, y + axis.GetMajorTickLength(), axis.GetLinePen());
        }
    }

    /// <summary>
    /// Works the same way as DrawGridLines but uses the minor tick-mark setting and
    /// GetMinorTickLength.
    /// </summary>
    private static void DrawBorderLines(RenderContext ctx, ValueAxis axis, bool opposite, float x, float y, Rectangle bounds) {
        ValueAxis format = ResolveCellFormat(axis);
        bool up = false;
        bool down = false;
        switch (axis.GetMinorTickMark()) {
        case Alignment3.Cross:
            up = true;
            down = true;
            break;
        case Alignment3.Inside:
            up = true;
            if (opposite) {
                up = false;
                down = true;
            }
            if (format.CrossesAtMax) {
                if (opposite) {
                    up = true;
                    down = false;
                } else {
                    up = false;
                    down = true;
                }
            }
            break;
        case Alignment3.None:
            break;
        case Alignment3.Outside:
            down = true;
            if (opposite) {
                down = false;
                up = true;
            }
            if (format.CrossesAtMax) {
                if (opposite) {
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
            StrokeDrawer.DrawLineSegment(ctx, x, y - axis.GetMinorTickLength(), x, y, axis.GetLinePen());
        }
        if (down) {
            StrokeDrawer.DrawLineSegment(ctx, x, y, x, y + axis.GetMinorTickLength(), axis.GetLinePen());
        }
    }
}
