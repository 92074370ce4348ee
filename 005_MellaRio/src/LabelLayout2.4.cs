/*
 * Lays out category labels and tick marks along a horizontal axis, one slot per category.
 * LayoutLabels draws the axis line, picks the label row's vertical place from LabelMode, and sizes
 * each slot from the bounds width and the interval count. It then walks the categories, drawing
 * each label and its major and minor ticks, and finally passes any label group levels to
 * LayoutEntries. Multi-level axes go to DrawTreeNode instead. DrawTickMarks picks the side of the
 * axis line a tick goes on from the tick type, the opposite flag and the owning axis's
 * IsCrossReversed. Label rotation above 90 degrees is written back into the shared LabelStyle, so
 * it changes later calls too.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// The steps run in a fixed order: check for empty bounds, hand off multi-level layout, draw
    /// the axis line, place the label row, choose the label source, size the slots, run the
    /// per-category loop, then lay out the group levels.
    /// </summary>
    internal static void LayoutLabels(RenderContext2 context, AxisScale axis, bool isOpposite, float position, Rectangle bounds, int labelCount, bool clip)
    {
        // Empty bounds draw nothing, not even the axis line.
        if (ShapeGeometry2.IsEmptyRect(bounds))
        {
            return;
        }
        // For multi-level layout DrawTreeNode does all the drawing, so the axis line, ticks and
        // groups below are skipped.
        if (axis.GetLabelPosition() == LabelPosition2.MultiLevel)
        {
            DrawTreeNode(context, axis, isOpposite, position, bounds);
            return;
        }
        // The axis line is drawn first at y = position, so ticks and labels are drawn over it.
        axis.GetLineRenderer().DrawLine((float)bounds.X, position, (float)bounds.Right, position);
        float labelTop;
        labelTop = 0f;
        TextAlignment groupAlignment;
        groupAlignment = TextAlignment.Distributed;
        float distance;
        distance = axis.GetLabelStyle().GetLabelDistance();
        // When labels are shown, the tick length and gap are added so labels clear the ticks: a
        // distance of 2, a tick of 5 and a gap of 1 give 8.
        if (axis.LabelMode != 0)
        {
            distance += axis.GetTickLength() + axis.GetTickGap();
        }
        float anchorY;
        anchorY = 0f;
        // Mode 1 puts labels below the bounds. Mode 2 puts them above, moving the top up by
        // LabelHeight so the label's bottom edge sits at the given distance. Mode 3 places them
        // beside the axis line, above it when isOpposite. Labels above use Near group alignment.
        // Mode 0 leaves both values at 0, but no labels are drawn in that mode.
        if (axis.LabelMode == 1)
        {
            labelTop = bounds.Bottom + distance;
            anchorY = bounds.Bottom + distance;
        }
        else if (axis.LabelMode == 2)
        {
            groupAlignment = TextAlignment.Near;
            labelTop = bounds.Y - distance - axis.LabelHeight;
            anchorY = bounds.Y - distance;
        }
        else if (axis.LabelMode == 3)
        {
            if (isOpposite)
            {
                labelTop = position - distance - axis.LabelHeight;
                anchorY = position - distance;
                groupAlignment = TextAlignment.Near;
            }
            else
            {
                labelTop = position + distance;
                anchorY = position + distance;
            }
        }
        ChartModel model;
        model = axis.GetChartModel();
        model.GetSeries();
        LabelStyle style;
        style = axis.GetLabelStyle();
        ArrayList items;
        ArrayList[] groups;
        // A nonzero direction takes the reversed label and group lists from the series.
        if (axis.GetDirection() != 0)
        {
            items = model.GetSeries().GetReversedLabels();
            groups = model.GetSeries().GetReversedLabelGroups();
        }
        else
        {
            items = model.GetSeries().GetLabels();
            groups = model.GetSeries().GetLabelGroups();
        }
        bool showLabels;
        showLabels = true;
        if (items != null && items.Count > 0)
        {
            LabelItem firstItem;
            firstItem = (LabelItem)items[0];
            // When skipping is on, labels are not hidden and the first item's value is null or
            // empty, every label is suppressed. Ticks are still drawn.
            if (!axis.IsLabelHidden() && axis.GetLabelSkip() > 0 && (firstItem.GetValue() == null || firstItem.GetValue().Equals("")))
            {
                showLabels = false;
            }
        }
        bool useSourceFormat;
        useSourceFormat = false;
        // Source formatting applies when the style is source-linked, or when group levels exist,
        // as long as there are items.
        if (style.IsSourceLinked() && items != null && items.Count > 0)
        {
            useSourceFormat = true;
        }
        if (groups != null && groups.Length > 0 && items != null && items.Count > 0)
        {
            useSourceFormat = true;
        }
        int intervals;
        intervals = 0;
        int count;
        count = labelCount;
        if (axis.UseCategoryCount)
        {
            count = (int)axis.GetCategoryCount();
        }
        // Between-ticks or padded categories each take a full slot, so there are count intervals;
        // otherwise there are count - 1 intervals, never fewer than 1. With width 300 and 4
        // categories, step is 75 between ticks and 100 otherwise.
        if (axis.IsBetweenTicks() || model.IsCategoryPadded())
        {
            intervals = count;
        }
        else
        {
            intervals = count - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }
        double step;
        step = (double)bounds.Width / (double)intervals;
        SizeF maxLabelSize;
        maxLabelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        float lastMajorTick;
        lastMajorTick = -1f;
        float lastMinorTick;
        lastMinorTick = -1f;
        for (int index = 0; index < count; index++)
        {
            double center;
            // The slot center is the end of slot index, pulled back half a step when categories
            // sit on the ticks. With a step of 100 and index 0, center is 50, labelX is X - 50 and
            // the label box is centered at labelX + step/2 = X, right on the first tick.
            center = (index + 1) * step;
            if (!axis.IsBetweenTicks() && !axis.GetChartModel().IsCategoryPadded())
            {
                center -= step / 2d;
            }
            float tickX;
            float labelX;
            float anchorX;
            // Reversed axes mirror every x from the right edge. tickX is always the end of the
            // slot, X + (index+1)*step.
            if (axis.IsReversed())
            {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                labelX = (float)(bounds.X + bounds.Width - center);
                anchorX = (float)(bounds.X + bounds.Width - center + step / 2d);
            }
            else
            {
                tickX = (float)(bounds.X + (index + 1) * step);
                labelX = (float)(bounds.X + center - step);
                anchorX = (float)(bounds.X + center - step / 2d);
            }
            // A label is drawn only for nonzero modes, for indexes on a label-skip multiple, for
            // indexes inside Categories, and while showLabels holds.
            if (axis.LabelMode != 0 && index % axis.GetLabelSkip() == 0 && index < axis.Categories.Count && showLabels)
            {
                string text;
                text = "";
                Color color;
                color = style.GetColor();
                if (useSourceFormat)
                {
                    string numberFormat;
                    bool formatLinked;
                    // Categories beyond the item list get an empty format and are not
                    // format-linked.
                    if (index < items.Count)
                    {
                        numberFormat = ((LabelItem)items[index]).GetNumberFormat();
                    }
                    else
                    {
                        numberFormat = "";
                    }
                    if (index < items.Count)
                    {
                        formatLinked = ((LabelItem)items[index]).IsFormatLinked();
                    }
                    else
                    {
                        formatLinked = false;
                    }
                    text = CellRenderer3.FormatValue(model.GetFormatter(), axis.Categories[index], numberFormat, formatLinked);
                    color = CellRenderer3.ResolveColor(axis.Categories[index], numberFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.Categories[index]);
                    color = CellRenderer3.ResolveColor(axis.Categories[index], style.GetNumberFormat(), color);
                }
                float labelHeight;
                labelHeight = axis.LabelHeight;
                Size textSize;
                textSize = TextMeasurer3.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), maxLabelSize, TextAlignment.Default, TextAlignment.Default);
                // The label box shrinks to the measured text height when that is shorter than
                // LabelHeight. The box keeps LabelWidth and is centered on the slot.
                if (textSize.Height < axis.LabelHeight)
                {
                    labelHeight = textSize.Height;
                }
                RectangleF labelBounds;
                labelBounds = new RectangleF((float)(labelX + step / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, labelHeight);
                // Angles beyond ±90 are folded modulo 90, so 135 becomes 45 and -120 becomes -30.
                // The value 1000 is reset to 0 instead. The result is stored in the style, so it
                // persists.
                if (Math.Abs(style.GetRotation()) > 90)
                {
                    if (style.GetRotation() != 1000)
                    {
                        style.SetRotation(style.GetRotation() % 90);
                    }
                    else
                    {
                        style.SetRotation(0);
                    }
                }
                // Upright and vertical text is drawn in a box with ellipsis; any other angle goes
                // to DrawAngledText, anchored at anchorX and anchorY.
                if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90)
                {
                    TextAlignment horizontal;
                    TextAlignment vertical;
                    horizontal = TextAlignment.Default;
                    vertical = TextAlignment.Default;
                    if (style.GetRotation() == 90 || style.GetRotation() == -90)
                    {
                        // For vertical text the box takes its size from the rotated measure and is
                        // centered on the slot. plainSize is measured with width and height
                        // swapped, and Y moves up by half the gap between the rotated height and
                        // the unrotated width. If the box is narrower than it is tall, its width
                        // becomes the plain text height plus 1.
                        Size rotatedSize;
                        rotatedSize = TextMeasurer3.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), labelBounds.Size, horizontal, vertical);
                        SizeF plainSize;
                        plainSize = TextMeasurer3.MeasureText(context, text, style.GetFont(), new SizeF(labelBounds.Height, labelBounds.Width));
                        RectangleF rotatedBounds;
                        rotatedBounds = new RectangleF((float)(labelX + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        rotatedBounds.Y -= (rotatedSize.Height - plainSize.Width) / 2f;
                        if (rotatedBounds.Width < rotatedSize.Height)
                        {
                            rotatedBounds.Width = plainSize.Height + 1f;
                        }
                        DrawRotatedTextWithEllipsis(context, Rectangle.Round(rotatedBounds), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawRotatedTextWithEllipsis(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
                    }
                }
                else
                {
                    DrawAngledText(model.GetRenderContext(), text, new PointF(anchorX, anchorY), new SizeF(axis.LabelWidth, labelHeight), style.GetRotation(), style.GetFont(), color, axis.GetStringFormat());
                }
            }
            // The first category also draws a tick at the starting edge (Right when reversed),
            // plus a minor connector half a tick-skip span before it if that point lies strictly
            // inside the bounds.
            if (index == 0)
            {
                float startX;
                if (axis.IsReversed())
                {
                    startX = bounds.Right;
                }
                else
                {
                    startX = bounds.X;
                }
                if (startX >= bounds.X && startX <= bounds.X + bounds.Width)
                {
                    DrawTickMarks(context, axis, isOpposite, startX, position, bounds);
                }
                float minorX;
                minorX = startX;
                if (axis.IsReversed())
                {
                    minorX += (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                else
                {
                    minorX -= (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                if (minorX > bounds.X && minorX < bounds.X + bounds.Width)
                {
                    DrawConnector(context, axis, isOpposite, minorX, position, bounds);
                }
            }
            // Major ticks fall at the end of every GetTickMarkSkip-th slot, with minor connectors
            // half a skip span back. With step 100 and skip 2, index 1 draws a tick at X+200 and a
            // connector at X+100. A mark within half a line width of the last one drawn is
            // skipped, so no two marks overlap. Both trackers start at -1.
            if ((index + 1) % axis.GetTickMarkSkip() == 0)
            {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && Math.Abs(lastMajorTick - tickX) > axis.GetLineRenderer().GetLineWidth() / 2f)
                {
                    DrawTickMarks(context, axis, isOpposite, tickX, position, bounds);
                    lastMajorTick = tickX;
                }
                float minorX;
                minorX = tickX;
                if (axis.IsReversed())
                {
                    minorX += (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                else
                {
                    minorX -= (float)(step * axis.GetTickMarkSkip() / 2d);
                }
                if (minorX > bounds.X && minorX < bounds.X + bounds.Width && Math.Abs(lastMinorTick - minorX) > axis.GetLineRenderer().GetLineWidth() / 2f)
                {
                    DrawConnector(context, axis, isOpposite, minorX, position, bounds);
                    lastMinorTick = minorX;
                }
            }
        }
        // Group levels are laid out only when both groups and items exist and labels are shown.
        if (groups == null || groups.Length <= 0 || items == null || items.Count <= 0 || axis.LabelMode == 0)
        {
            return;
        }
        float groupSpan;
        // Every group level plus one extra takes one label distance: 2 levels with a distance of 8
        // give 24.
        groupSpan = (groups.Length + 1) * distance;
        IList firstGroup;
        firstGroup = groups[0];
        LabelItem firstEntry;
        firstEntry = (LabelItem)firstGroup[0];
        string sampleText;
        // The first entry of the first group is measured unrotated to get one row height. Mode 3
        // uses it to pull labelTop back by one text row.
        sampleText = CellRenderer3.FormatValue(model.GetFormatter(), firstEntry.GetValue(), firstEntry.GetNumberFormat(), firstEntry.IsFormatLinked());
        Size sampleSize;
        sampleSize = TextMeasurer3.MeasureRotatedText(axis.GetChartModel().GetRenderContext(), sampleText, 0, style.GetFont(), bounds.Size, TextAlignment.Default, TextAlignment.Default);
        float baseLine;
        baseLine = 0f;
        bool above;
        above = true;
        // labelTop lies beyond the group span plus LabelOffset, below or above the axis. baseLine
        // is the edge the groups hang from, and above tells LayoutEntries which way to stack.
        if (axis.LabelMode == 1)
        {
            labelTop = bounds.Bottom + groupSpan + axis.LabelOffset;
            baseLine = bounds.Bottom;
            above = false;
        }
        else if (axis.LabelMode == 2)
        {
            labelTop = bounds.Y - groupSpan - axis.LabelOffset;
            baseLine = bounds.Y;
            above = true;
        }
        else if (axis.LabelMode == 3)
        {
            if (isOpposite)
            {
                labelTop = position - groupSpan - axis.LabelOffset + sampleSize.Height;
                above = true;
            }
            else
            {
                labelTop = position + groupSpan + axis.LabelOffset - sampleSize.Height;
                above = false;
            }
            baseLine = position;
        }
        float groupStartX;
        // Groups start from the right edge on reversed axes, matching the mirrored tick positions.
        if (axis.IsReversed())
        {
            groupStartX = bounds.Right;
        }
        else
        {
            groupStartX = bounds.X;
        }
        LayoutEntries(context, groups, groupStartX, labelTop, distance, above, axis, step, style, groupAlignment, baseLine, bounds, clip);
    }

    /// <summary>
    /// Draws a tick of GetTickLength at x: up means toward smaller y, ending at y, and down means
    /// from y toward larger y. Cross draws both. Inside draws up, or down on the opposite axis;
    /// Outside draws the reverse. When the owner from ResolveOwnerCell has IsCrossReversed set, the
    /// Inside and Outside sides swap. Any other tick type draws nothing.
    /// </summary>
    private static void DrawTickMarks(RenderContext2 context, AxisScale axis, bool isOpposite, float x, float y, Rectangle bounds)
    {
        AxisScale owner;
        owner = ResolveOwnerCell(axis);
        bool drawUp;
        bool drawDown;
        drawUp = false;
        drawDown = false;
        BorderStyle8 tickType;
        tickType = axis.GetTickMarkType();
        switch (tickType)
        {
            case BorderStyle8.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case BorderStyle8.Inside:
                drawUp = true;
                if (isOpposite)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (owner.IsCrossReversed)
                {
                    if (isOpposite)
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
            case BorderStyle8.Outside:
                drawDown = true;
                if (isOpposite)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (owner.IsCrossReversed)
                {
                    if (isOpposite)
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
        if (drawUp)
        {
            axis.GetLineRenderer().DrawLine(x, y - axis.GetTickLength(), x, y);
        }
        if (drawDown)
        {
            axis.GetLineRenderer().DrawLine(x, y, x, y + axis.GetTickLength());
        }
    }
}
