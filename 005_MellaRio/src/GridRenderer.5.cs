/*
 * Draws a date-based category axis. DrawItems draws the axis line and spaces labels and major
 * ticks by how many base units lie between the minimum and maximum. It then walks minor intervals
 * from the minimum and calls DrawConnectors for each step that does not land on a major boundary.
 * DrawConnectors decides which side of the axis line each tick goes on. Every x position depends
 * on DateDifference and AddDateInterval using the same base unit and 1904 flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer {
    /// <summary>
    /// Draws a tick at (x, y). Up runs from y minus the tick length to y, and down runs from y to y
    /// plus the tick length. Cross draws both, None draws nothing, and the side depends on the
    /// opposite flag and on whether the crossing axis is reversed.
    /// </summary>
    private static void DrawConnectors(RenderContext context, AxisRange range, bool opposite, float x, float y, Rectangle bounds) {
        AxisRange source = SelectChildSource(range);
        bool drawUp = false, drawDown = false;
        Alignment3 tickMark = range.GetTickMarkType();
        switch (tickMark) {
        case Alignment3.Cross:
            drawUp = true;
            drawDown = true;
            break;
        // Inside defaults to up and switches to down when opposite. If the crossing axis is
        // reversed, that result flips again, so opposite plus reversed gives up.
        case Alignment3.Inside:
            drawUp = true;
            if (opposite) {
                drawUp = false;
                drawDown = true;
            }
            // This block overwrites both flags, so it replaces the opposite branch's result rather
            // than adding to it.
            if (source.CrossesReversed) {
                if (opposite) {
                    drawUp = true;
                    drawDown = false;
                } else {
                    drawUp = false;
                    drawDown = true;
                }
            }
            break;
        case Alignment3.None:
            break;
        // Outside mirrors Inside: it defaults to down, switches to up when opposite, and flips
        // once more when the crossing axis is reversed.
        case Alignment3.Outside:
            drawDown = true;
            if (opposite) {
                drawDown = false;
                drawUp = true;
            }
            if (source.CrossesReversed) {
                if (opposite) {
                    drawUp = false;
                    drawDown = true;
                } else {
                    drawUp = true;
                    drawDown = false;
                }
            }
            break;
        }
        if (drawUp) {
            range.GetLineDrawer().DrawLine(x, y - range.GetTickLength(), x, y);
        }
        if (drawDown) {
            range.GetLineDrawer().DrawLine(x, y, x, y + range.GetTickLength());
        }
    }


    /// <summary>
    /// Draws the axis line across bounds at height y, then the labels, the major ticks and the
    /// minor ticks.
    /// </summary>
    private static void DrawItems(RenderContext context, AxisRange range, bool opposite, float y, Rectangle bounds) {
        ArrayList values = range.Values;
        ChartArea chartArea = range.GetChartArea();
        range.GetLineDrawer().DrawLine((float)bounds.X, y, (float)bounds.Right, y);
        float labelTop = 0f;
        float offset = range.GetTextStyle().GetSpacing();
        // Position 0 gets no label offset and, further down, draws no labels.
        if (range.Position != 0) {
            offset += range.GetLabelOffset();
        }
        float labelY = 0f;
        // Position 1 puts labels below bounds. Position 2 puts them above bounds, with the top
        // raised by LabelHeight. Position 3 puts them beside the axis line, above it when
        // opposite. Any other value leaves both coordinates at 0.
        if (range.Position == 1) {
            labelTop = bounds.Bottom + offset;
            labelY = bounds.Bottom + offset;
        } else if (range.Position == 2) {
            labelTop = bounds.Y - offset - range.LabelHeight;
            labelY = bounds.Y - offset;
        } else if (range.Position == 3) {
            if (opposite) {
                labelTop = y - offset - range.LabelHeight;
                labelY = y - offset;
            } else {
                labelTop = y + offset;
                labelY = y + offset;
            }
        }

        TextStyle2 style = range.GetTextStyle();
        ArrayList labels;
        ArrayList[] labelGroups;
        // A nonzero label source reads the secondary lists from the chart area's label cache.
        if ((int)range.GetLabelSource() != 0) {
            labels = chartArea.GetLabelCache().GetSecondaryLabels();
            labelGroups = chartArea.GetLabelCache().GetSecondaryLabelGroups();
        } else {
            labels = chartArea.GetLabelCache().GetPrimaryLabels();
            labelGroups = chartArea.GetLabelCache().GetPrimaryLabelGroups();
        }
        // Per-label number formats are used only when there are labels and the style is
        // multi-level or label groups exist.
        bool useLabels = false;
        if (style.IsMultiLevel() && labels.Count > 0) {
            useLabels = true;
        }
        if (labelGroups != null && labelGroups.Length > 0 && labels.Count > 0) {
            useLabels = true;
        }

        int maximum = (int)range.GetMaximum();
        int minimum = (int)range.GetMinimum();
        AxisScale baseUnit = range.GetBaseUnit();
        bool date1904 = chartArea.Uses1904DateSystem();
        int count;
        // Between categories or with column series, each date gets its own slot. For example,
        // minimum 0 and maximum 4 in days gives 5 slots and unitWidth = width / 5; otherwise there
        // are 4. A count of zero becomes 1 so unitWidth stays finite.
        if (chartArea.GetPlotOptions().IsBetweenCategories() || chartArea.HasColumnSeries()) {
            count = DateDifference(baseUnit, maximum, minimum, date1904) + 1;
        } else {
            count = DateDifference(baseUnit, maximum, minimum, date1904);
            if (count == 0) {
                count = 1;
            }
        }

        double unitWidth = (double)bounds.Width / (double)count;
        float labelX = 0f;
        // tickX starts at the edge matching the axis direction. It moves by one major interval per
        // value, so each major tick lands at the end of that value's interval.
        float tickX = range.IsReversed() ? bounds.X + bounds.Width : bounds.X;
        SizeF cellSize = new SizeF(range.LabelWidth, range.LabelHeight);
        for (int index = 0; index < values.Count; index++) {
            int value = Convert.ToInt32(range.Values[index]);
            int distance = DateDifference(baseUnit, value, minimum, date1904);
            float position = (float)(unitWidth * distance);
            // Width of one major unit starting at this value. It is measured in base units by
            // adding the major interval with AddDateInterval and taking the difference back to the
            // value.
            float majorWidth = (float)(unitWidth * DateDifference(baseUnit, AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), value, date1904), value, date1904));
            // Moves the label to the middle of its slot.
            if (range.IsBetweenCategories() || chartArea.HasColumnSeries()) {
                position += (float)(unitWidth / 2d);
            }
            if (!range.IsReversed()) {
                labelX = bounds.X + position;
                tickX += majorWidth;
            } else {
                labelX = bounds.X + bounds.Width - position;
                tickX -= majorWidth;
            }

            // A label is drawn for every skip-th value; a skip of 3 labels indexes 0, 3, 6.
            if (range.Position != 0 && index % range.GetTickLabelSkip() == 0) {
                string text;
                Color color = style.GetColor();
                if (useLabels) {
                    // If labels has fewer entries than values, the format falls back to an empty
                    // string and the label is treated as not linked.
                    string format = index < labels.Count ? ((LabelItem)labels[index]).GetNumberFormat() : "";
                    bool linked = index < labels.Count && ((LabelItem)labels[index]).IsSourceLinked();
                    text = TextFormatter2.FormatValue(chartArea.GetWorkbook(), range.Values[index], format, linked);
                    color = TextFormatter2.ResolveColor(range.Values[index], format, color);
                } else {
                    text = FormatCellValue(range, range.Values[index]);
                    color = TextFormatter2.ResolveColor(range.Values[index], style.GetNumberFormat(), color);
                }
                float height = range.LabelHeight;
                Size textSize = TextMeasurer2.MeasureText(context, text, style.GetRotation(), style.GetFont(), cellSize, TextAlignment.Center, TextAlignment.Center);
                // The label box is as tall as the measured text, capped at LabelHeight.
                if (textSize.Height < range.LabelHeight) {
                    height = textSize.Height;
                }
                RectangleF labelBounds = new RectangleF(labelX - range.LabelWidth / 2f, labelTop, range.LabelWidth, height);
                int rotation = style.GetRotation();
                // Right-angle rotations go in a box that truncates with an ellipsis; any other
                // angle is anchored at (labelX, labelY).
                if (rotation == 0 || rotation == 90 || rotation == -90) {
                    DrawRotatedEllipsisText(context, Rectangle.Round(labelBounds), text, rotation, style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                } else {
                    DrawAngledLabel(context, text, new PointF(labelX, labelY), new SizeF(range.LabelWidth, height), rotation, style.GetFont(), color, range.GetLabelAnchor());
                }
            }

            // Major ticks follow their own skip and are drawn only while tickX lies within the
            // axis width.
            if (index % range.GetTickMarkSkip() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width) {
                DrawLeaderLine(context, range, opposite, tickX, y, bounds);
            }
        }

        // Walks minor steps from the minimum until the position leaves the axis width.
        float minorX = range.IsReversed() ? bounds.X + bounds.Width : bounds.X;
        int previous = minimum;
        int nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), minimum, date1904);
        do {
            bool isMinor = true;
            int current = AddDateInterval(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)range.GetMinorUnit(), previous, date1904);
            // A minor step that lands exactly on a major boundary is not drawn as minor, and the
            // target moves to the next major boundary.
            if (current == nextMajor) {
                isMinor = false;
                nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, date1904);
            }
            // If the step has reached or passed the target, the target advances once more.
            if (current >= nextMajor) {
                nextMajor = AddDateInterval(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), nextMajor, date1904);
            }
            float minorStep = (float)(unitWidth * DateDifference(baseUnit, current, previous, date1904));
            // A zero-width step means the date did not advance; stopping here keeps the loop from
            // running forever.
            if (minorStep == 0f) {
                break;
            }
            if (!range.IsReversed()) {
                minorX += minorStep;
            } else {
                minorX -= minorStep;
            }
            if (isMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width) {
                DrawConnectors(context, range, opposite, minorX, y, bounds);
            }
            previous = current;
        } while (minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
    }
}
