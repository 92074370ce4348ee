/*
 * Draws a horizontal category axis. It draws the axis line, one label per category, major and
 * minor tick marks and, last, any multi-level group labels. RenderBranch hands vertical axes to
 * ArrangeChartLabels. For other axes it places the label band from TickLabelPosition and splits
 * the plot width into equal steps. For each category it draws the label, then calls
 * RenderLeftLabel for major ticks and RenderRightLabel for minor ticks. Which side of the axis a
 * tick goes on depends on the tick mode, on `above`, and on whether the axis from SelectSubject is
 * inverted.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    internal static void RenderBranch(RenderContext2 context, ValueAxis axis, bool above, float axisY, Rectangle plotArea, int count, bool wrap)
    {
        // An empty plot area draws nothing at all, not even the axis line.
        if (MathUtil.IsEmpty(plotArea))
            return;

        if (axis.GetPosition() == AxisPosition.Vertical)
        {
            ArrangeChartLabels(context, axis, above, axisY, plotArea);
            return;
        }

        // The axis line spans the full plot width at axisY, whatever the label settings.
        LineDrawer.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetLineStyle());

        float labelTop = 0f;
        Alignment itemAlignment = Alignment.Default;
        float spacing = axis.GetTextFormat().GetSpacing();
        // When labels are shown, the gap between axis and labels grows by the same two font-size
        // amounts used as the major and minor tick lengths below, so labels clear both kinds of
        // tick.
        if (axis.TickLabelPosition != 0)
        {
            float fontSize = axis.GetTextFormat().GetFont().Size;
            spacing += ScaleTo40Percent(fontSize) + ScaleTo28Percent(fontSize);
        }

        float anchorY = 0f;
        // TickLabelPosition 1 puts the label box under the plot bottom, 2 puts it above the plot
        // top and 3 beside axisY on the side chosen by `above`. anchorY is the box edge nearest
        // the axis and is used for angled text. Position 0 leaves labelTop and anchorY at zero
        // because no labels are drawn.
        if (axis.TickLabelPosition == 1)
        {
            labelTop = plotArea.Bottom + spacing;
            anchorY = plotArea.Bottom + spacing;
        }
        else if (axis.TickLabelPosition == 2)
        {
            itemAlignment = Alignment.Near;
            labelTop = plotArea.Y - spacing - axis.LabelHeight;
            anchorY = plotArea.Y - spacing;
        }
        else if (axis.TickLabelPosition == 3)
        {
            if (above)
            {
                labelTop = axisY - spacing - axis.LabelHeight;
                anchorY = axisY - spacing;
                itemAlignment = Alignment.Near;
            }
            else
            {
                labelTop = axisY + spacing;
                anchorY = axisY + spacing;
            }
        }

        ChartModel2 dataSource = axis.GetDataSource();
        dataSource.GetLabelData();
        TextFormat textFormat = axis.GetTextFormat();

        ArrayList labels;
        ArrayList[] levels;
        // A nonzero axis direction reads the secondary label lists; zero reads the primary ones.
        if ((int)axis.GetDirection() != 0)
        {
            labels = dataSource.GetLabelData().GetSecondaryLabels();
            levels = dataSource.GetLabelData().GetSecondaryLevels();
        }
        else
        {
            labels = dataSource.GetLabelData().GetPrimaryLabels();
            levels = dataSource.GetLabelData().GetPrimaryLevels();
        }

        // Per-item source formats are used if the format is linked to the source and labels exist,
        // or if group levels exist alongside labels.
        bool useSourceLabels = false;
        if (textFormat.IsLinkedToSource() && labels.Count > 0)
            useSourceLabels = true;
        if (levels != null && levels.Length > 0 && labels.Count > 0)
            useSourceLabels = true;

        // With cross-between or between-categories, each category gets a whole slot. Otherwise
        // categories sit on the count-1 gaps between ticks, with a floor of 1 so a single category
        // does not divide by zero. Example, width 400 and count 5: step 80 in slot mode, 100 in
        // on-tick mode.
        int divisions;
        if (axis.IsCrossBetween() || dataSource.IsBetweenCategories())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
                divisions = 1;
        }

        double step = (double)plotArea.Width / (double)divisions;
        SizeF labelBox = new SizeF(axis.LabelWidth, axis.LabelHeight);
        float lastMajor = -1f;
        float lastMinor = -1f;

        for (int index = 0; index < count; index++)
        {
            // offset is the right edge of slot `index`; in on-tick mode it is pulled back half a
            // step. Example, step 100 and index 0: offset 50, so labelX = X-50 and the label
            // centre labelX+step/2 lands exactly on X, the first tick.
            double offset = (index + 1) * step;
            if (!axis.IsCrossBetween() && !axis.GetDataSource().IsBetweenCategories())
                offset -= step / 2d;

            float tickX;
            float labelX;
            float centerX;
            // Reversed axes mirror every position from the right edge of the plot.
            if (axis.IsReversed())
            {
                tickX = (float)(plotArea.X + plotArea.Width - (index + 1) * step);
                labelX = (float)(plotArea.X + plotArea.Width - offset);
                centerX = (float)(plotArea.X + plotArea.Width - offset + step / 2d);
            }
            else
            {
                tickX = (float)(plotArea.X + (index + 1) * step);
                labelX = (float)(plotArea.X + offset - step);
                centerX = (float)(plotArea.X + offset - step / 2d);
            }

            // A label is drawn only when labels are enabled, the index falls on the label interval
            // and a category exists for it.
            if (axis.TickLabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Categories.Count)
            {
                string text = "";
                Color color = textFormat.GetColor();
                if (useSourceLabels)
                {
                    // If labels has fewer items than categories, the missing entries get an empty
                    // format and are treated as unlinked.
                    string format = index < labels.Count ? ((LabelItem)labels[index]).GetFormat() : "";
                    bool linked = index < labels.Count ? ((LabelItem)labels[index]).IsLinked() : false;
                    text = TextFormatter2.Resolve(axis.Categories[index], format, linked);
                    color = TextFormatter2.Resolve(axis.Categories[index], format, color);
                }
                else
                {
                    text = FormatLabel(axis, axis.Categories[index]);
                    color = TextFormatter2.Resolve(axis.Categories[index], textFormat.GetNumberFormat(), color);
                }

                // The box keeps LabelHeight unless the rotated text measures shorter, in which
                // case it shrinks to the text height.
                float boxHeight = axis.LabelHeight;
                Size textSize = TextMeasurer.MeasureRotated(context, text, textFormat.GetRotation(), textFormat.GetFont(), labelBox, Alignment.Center, Alignment.Center);
                if (textSize.Height < axis.LabelHeight)
                    boxHeight = textSize.Height;

                // The box is LabelWidth wide and centred horizontally on labelX+step/2, the slot
                // centre or the tick.
                RectangleF labelRect = new RectangleF((float)(labelX + step / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, boxHeight);

                // Rotations of 0 and ±90 are drawn inside a box; any other angle goes to
                // DrawAngledText, anchored at centerX and anchorY with the box size.
                if (textFormat.GetRotation() == 0 || textFormat.GetRotation() == 90 || textFormat.GetRotation() == -90)
                {
                    Alignment horizontal = Alignment.Center;
                    Alignment vertical = Alignment.Center;
                    if (textFormat.GetRotation() == 90 || textFormat.GetRotation() == -90)
                    {
                        // For ±90 the text is measured both rotated and unrotated, with the box
                        // width and height swapped. The box is re-centred on the rotated width and
                        // lifted by half the difference between the rotated height and the plain
                        // width. Example: height 60 and width 40 lift it by 10.
                        Size rotatedSize = TextMeasurer.MeasureRotated(context, text, textFormat.GetRotation(), textFormat.GetFont(), labelRect.Size, horizontal, vertical);
                        SizeF plainSize = TextMeasurer.Measure(context, text, textFormat.GetFont(), new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(labelX + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        rotatedRect.Y -= (rotatedSize.Height - plainSize.Width) / 2f;
                        DrawRotatedText(context, Rectangle.Round(rotatedRect), text, textFormat.GetRotation(), textFormat.GetFont(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawRotatedText(context, Rectangle.Round(labelRect), text, textFormat.GetRotation(), textFormat.GetFont(), color, horizontal, vertical);
                    }
                }
                else
                {
                    DrawAngledText(context, text, new PointF(centerX, anchorY), new SizeF(axis.LabelWidth, boxHeight), textFormat.GetRotation(), textFormat.GetFont(), color, axis.GetLabelAnchor());
                }
            }

            // The first pass also draws a major tick at the starting edge, which is the right edge
            // when reversed, and tries a minor tick half a tick interval outside it.
            if (index == 0)
            {
                float start;
                if (axis.IsReversed())
                    start = plotArea.Right;
                else
                    start = plotArea.X;

                if (start >= plotArea.X && start <= plotArea.X + plotArea.Width)
                    RenderLeftLabel(context, axis, above, start, axisY, plotArea);

                float firstMinor = start;
                if (axis.IsReversed())
                    firstMinor += (float)(step * axis.GetTickInterval() / 2d);
                else
                    firstMinor -= (float)(step * axis.GetTickInterval() / 2d);

                if (firstMinor > plotArea.X && firstMinor < plotArea.X + plotArea.Width)
                    RenderRightLabel(context, axis, above, firstMinor, axisY, plotArea);
            }

            // Major ticks fall on the right boundary of every GetTickInterval-th slot, and the
            // minor tick half an interval before it. Example, interval 2 and step 100: index 1
            // gives a major tick at X+200 and a minor tick at X+100.
            if ((index + 1) % axis.GetTickInterval() == 0)
            {
                // lastMajor skips a tick closer than half the stroke width to the previous one, so
                // a tick that coincides with the start-edge tick or a neighbour is not drawn
                // twice.
                if (tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width
                    && Math.Abs(lastMajor - tickX) > (float)axis.GetLineStyle().GetStroke().GetWidth() / 2f)
                {
                    RenderLeftLabel(context, axis, above, tickX, axisY, plotArea);
                    lastMajor = tickX;
                }

                float minorX = tickX;
                if (axis.IsReversed())
                    minorX += (float)(step * axis.GetTickInterval() / 2d);
                else
                    minorX -= (float)(step * axis.GetTickInterval() / 2d);

                if (minorX > plotArea.X && minorX < plotArea.X + plotArea.Width
                    && Math.Abs(lastMinor - minorX) > (float)axis.GetLineStyle().GetStroke().GetWidth() / 2f)
                {
                    RenderRightLabel(context, axis, above, minorX, axisY, plotArea);
                    lastMinor = minorX;
                }
            }
        }

        // Group levels are drawn only when levels and labels exist and labels are enabled.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.TickLabelPosition == 0)
            return;

        // The group band is one spacing per level plus one. The first item of the first level is
        // measured unrotated to get one line height, which position 3 uses below.
        float levelsHeight = (levels.Length + 1) * spacing;
        IList firstLevel = levels[0];
        LabelItem firstItem = (LabelItem)firstLevel[0];
        string sample = TextFormatter2.Resolve(firstItem.GetValue(), firstItem.GetFormat(), firstItem.IsLinked());
        Size sampleSize = TextMeasurer.MeasureRotated(axis.GetDataSource().GetRenderContext(), sample, 0, textFormat.GetFont(),
            new SizeF(plotArea.Size.Width, plotArea.Size.Height), Alignment.Center, Alignment.Center);
        float baseLine = 0f;
        bool alignTop = true;

        // For positions 1 and 2 the band is pushed beyond the plot edge by its height plus
        // LabelOffset; baseLine and alignTop tell LayoutItemColumns which edge to grow from.
        if (axis.TickLabelPosition == 1)
        {
            labelTop = plotArea.Bottom + levelsHeight + axis.LabelOffset;
            baseLine = plotArea.Bottom;
            alignTop = false;
        }
        else if (axis.TickLabelPosition == 2)
        {
            labelTop = plotArea.Y - levelsHeight - axis.LabelOffset;
            baseLine = plotArea.Y;
            alignTop = true;
        }
        else if (axis.TickLabelPosition == 3)
        {
            if (above)
            {
                // Beside the axis, the band is moved one sample line back toward the axis relative
                // to the plot-edge cases.
                labelTop = axisY - levelsHeight - axis.LabelOffset + sampleSize.Height;
                alignTop = true;
            }
            else
            {
                labelTop = axisY + levelsHeight + axis.LabelOffset - sampleSize.Height;
                alignTop = false;
            }
            baseLine = axisY;
        }

        // Columns start at the right edge on reversed axes, matching the mirrored label positions.
        float originX;
        if (axis.IsReversed())
            originX = plotArea.Right;
        else
            originX = plotArea.X;

        LayoutItemColumns(context, levels, originX, labelTop, spacing, alignTop, axis, step, textFormat, itemAlignment, baseLine, plotArea, wrap);
    }

    /// <summary>
    /// Draws one major tick at (x, y) as vertical segments of the major tick length. Cross draws
    /// both sides and None draws nothing. Without inversion, Inside goes down when above and up
    /// otherwise, and Outside does the reverse. An inverted subject axis swaps both cases.
    /// </summary>
    private static void RenderLeftLabel(RenderContext2 context, ValueAxis axis, bool above, float x, float y, Rectangle plotArea)
    {
        ValueAxis subject = SelectSubject(axis);
        bool drawUp = false;
        bool drawDown = false;

        switch (axis.GetMajorTickMode())
        {
            case LayoutMode.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case LayoutMode.Inside:
                drawUp = true;
                if (above)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (subject.IsInverted)
                {
                    if (above)
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                    else
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case LayoutMode.None:
                break;
            case LayoutMode.Outside:
                drawDown = true;
                if (above)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (subject.IsInverted)
                {
                    if (above)
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                    else
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }

        // Tick length scales with the axis font size, so ticks grow with the label text.
        float length = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
        if (drawUp)
            LineDrawer.DrawLine(context, x, y - length, x, y, axis.GetLineStyle());
        if (drawDown)
            LineDrawer.DrawLine(context, x, y, x, y + length, axis.GetLineStyle());
    }

    /// <summary>
    /// Draws a minor tick exactly as RenderLeftLabel draws a major one, but using the minor tick
    /// mode and the shorter length that also feeds the label spacing in RenderBranch.
    /// </summary>
    private static void RenderRightLabel(RenderContext2 context, ValueAxis axis, bool above, float x, float y, Rectangle plotArea)
    {
        ValueAxis subject = SelectSubject(axis);
        bool drawUp = false;
        bool drawDown = false;

        switch (axis.GetMinorTickMode())
        {
            case LayoutMode.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case LayoutMode.Inside:
                drawUp = true;
                if (above)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (subject.IsInverted)
                {
                    if (above)
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                    else
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case LayoutMode.None:
                break;
            case LayoutMode.Outside:
                drawDown = true;
                if (above)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (subject.IsInverted)
                {
                    if (above)
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                    else
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }

        float length = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);
        if (drawUp)
            LineDrawer.DrawLine(context, x, y - length, x, y, axis.GetLineStyle());
        if (drawDown)
            LineDrawer.DrawLine(context, x, y, x, y + length, axis.GetLineStyle());
    }
}
