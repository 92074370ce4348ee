/*
 * Draws a category axis: the axis line, one label per shown category, tick marks and row borders,
 * and then any multi-level category rows. LayoutLabels stops early on an empty plot area. When the
 * label position is MultiLevel it hands the whole job to MeasureRows. Otherwise it picks a label
 * baseline from LabelSide, takes label text and colour from the plot-data items or from the raw
 * categories, splits the plot width into equal slots, and walks the categories placing labels,
 * DrawSeparator ticks and PaintRowBorders lines. If category levels exist, it then passes them to
 * LayoutColumns.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Lays out and draws the labels and tick marks of a category axis.
/// </summary>
internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Draws the axis line, the category labels and the tick marks of the axis.
    /// </summary>
    internal static void LayoutLabels(RenderContext3 context, AxisScale2 axis, bool flip, float axisY, Rectangle plotArea, int categoryCount, bool renderLevels)
    {
        // With an empty plot area nothing is drawn, not even the axis line.
        if (MathHelper3.IsEmpty(plotArea))
        {
            return;
        }
        if (axis.GetLabelPosition() == LabelPosition.MultiLevel)
        {
            // The MultiLevel path skips the axis line, the per-category labels and the ticks drawn
            // below.
            MeasureRows(context, axis, flip, axisY, plotArea);
            return;
        }
        axis.GetAxisLine().DrawLine((float)plotArea.X, axisY, (float)plotArea.Right, axisY);
        float labelY = 0f;
        TextAlignment alignment = TextAlignment.Default;
        float spacing = axis.GetTextStyle().GetSpacing();
        // Spacing starts as the text style spacing. When labels are shown (LabelSide not 0), the
        // tick size and gap for the font size are added so labels clear the tick marks.
        if (axis.LabelSide != 0)
        {
            float fontSize = axis.GetTextStyle().GetFont().Size;
            spacing += GetTickSize(fontSize) + GetTickGap(fontSize);
        }
        float rotatedY = 0f;
        // LabelSide 1 puts labels below the plot area, 2 above it and 3 beside the axis line at
        // axisY. For 0, labelY and rotatedY stay 0 and no labels are drawn. Above the line, labelY
        // is the top of the label box, so the label height is subtracted, while rotatedY stays at
        // the edge nearest the axis.
        if (axis.LabelSide == 1)
        {
            labelY = plotArea.Bottom + spacing;
            rotatedY = plotArea.Bottom + spacing;
        }
        else if (axis.LabelSide == 2)
        {
            alignment = TextAlignment.Near;
            labelY = plotArea.Y - spacing - axis.LabelHeight;
            rotatedY = plotArea.Y - spacing;
        }
        else if (axis.LabelSide == 3)
        {
            // When flipped, side 3 labels sit above the axis line with Near alignment, like side
            // 2; otherwise they sit below it.
            if (flip)
            {
                labelY = axisY - spacing - axis.LabelHeight;
                rotatedY = axisY - spacing;
                alignment = TextAlignment.Near;
            }
            else
            {
                labelY = axisY + spacing;
                rotatedY = axisY + spacing;
            }
        }

        ChartModel chart = axis.GetChart();
        chart.GetPlotData();
        TextStyle3 style = axis.GetTextStyle();
        // Stays true only when the number format is non-empty, parses as a double itself, and
        // every category's text parses as a double. With no categories it stays true.
        bool numericCategories = true;
        double parsedValue;
        if (axis.GetTextStyle().GetNumberFormat() != string.Empty && double.TryParse(axis.GetTextStyle().GetNumberFormat(), out parsedValue))
        {
            for (int i = 0; i < axis.Categories.Count; i++)
            {
                if (!double.TryParse(axis.Categories[i].ToString(), out parsedValue))
                {
                    numericCategories = false;
                    break;
                }
            }
        }
        else
        {
            numericCategories = false;
        }

        ArrayList items;
        ArrayList[] levels;
        // A non-zero axis group reads the secondary category lists; group 0 reads the primary
        // ones.
        if (axis.GetAxisGroup() != 0)
        {
            items = chart.GetPlotData().GetSecondaryCategoryItems();
            levels = chart.GetPlotData().GetSecondaryCategoryLevels();
        }
        else
        {
            items = chart.GetPlotData().GetCategoryItems();
            levels = chart.GetPlotData().GetCategoryLevels();
        }

        ListItem firstItem = null;
        bool drawLabels = true;
        // Labels are turned off for every category when the first item's value is null or "", the
        // axis does not ignore item labels, and the label interval is positive.
        if (items != null && items.Count > 0)
        {
            firstItem = (ListItem)items[0];
            if (!axis.IgnoresItemLabels() && axis.GetLabelInterval() > 0)
            {
                if (firstItem.GetValue() == null || firstItem.GetValue().Equals(""))
                {
                    drawLabels = false;
                }
            }
        }

        // Item-based formatting needs a non-empty item list, plus either item formats on the style
        // or category levels. Indexes past the end of the item list then get an empty format and
        // no source link.
        bool useItems = false;
        if (style.UsesItemFormats() && items != null && items.Count > 0)
        {
            useItems = true;
        }
        if (levels != null && levels.Length > 0 && items != null && items.Count > 0)
        {
            useItems = true;
        }

        int slotCount;
        // When values plot between categories, each category gets its own slot. Otherwise points
        // sit on slot boundaries, so N categories need N-1 intervals, clamped to 1 for a single
        // category. Example: width 300 with 4 on-boundary categories gives 3 slots of 100.
        if (axis.IsCrossBetween() || chart.PlotsBetweenCategories())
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

        double slotWidth = (double)plotArea.Width / (double)slotCount;
        SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        // These remember the last drawn tick and border, so a position within half the axis line
        // width of the previous one is not drawn twice.
        float lastTick = -1f;
        float lastGridline = -1f;
        for (int index = 0; index < categoryCount; index++)
        {
            // Trace with slotWidth 100, index 0, not reversed. On-boundary: center = 50, labelX =
            // X-50, and the label box centre labelX+50 falls on X. Between: center = 100, labelX =
            // X, and the box centre X+50 is the middle of the first slot. Reversed positions
            // mirror these from the right edge.
            double center = (index + 1) * slotWidth;
            if (!axis.IsCrossBetween() && !axis.GetChart().PlotsBetweenCategories())
            {
                center -= slotWidth / 2d;
            }
            float tickX;
            float labelX;
            float rotatedX;
            if (axis.IsReversed())
            {
                tickX = (float)(plotArea.X + plotArea.Width - (index + 1) * slotWidth);
                labelX = (float)(plotArea.X + plotArea.Width - center);
                rotatedX = (float)(plotArea.X + plotArea.Width - center + slotWidth / 2d);
            }
            else
            {
                tickX = (float)(plotArea.X + (index + 1) * slotWidth);
                labelX = (float)(plotArea.X + center - slotWidth);
                rotatedX = (float)(plotArea.X + center - slotWidth / 2d);
            }

            // A label is drawn only on indexes that are multiples of the label interval, and only
            // while the index is within Categories.
            if (axis.LabelSide != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Categories.Count && drawLabels)
            {
                string text = "";
                Color color = style.GetColor();
                if (useItems)
                {
                    string format = index < items.Count ? ((ListItem)items[index]).GetNumberFormat() : "";
                    bool linked = index < items.Count && ((ListItem)items[index]).IsSourceLinked();
                    text = TextLayoutHelper.FormatValue(axis.Categories[index], format, linked);
                    color = TextLayoutHelper.ResolveColor(axis.Categories[index], format, color);
                }
                else
                {
                    text = FormatCategory(axis, axis.Categories[index], numericCategories);
                    color = TextLayoutHelper.ResolveColor(axis.Categories[index], style.GetNumberFormat(), color);
                }

                float labelHeight = axis.LabelHeight;
                // The label box shrinks to the measured text height when that is below the axis
                // label height.
                Size measured = TextMeasurer2.MeasureText(context, text, style.GetRotation(), style.GetFont(), labelSize, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < axis.LabelHeight)
                {
                    labelHeight = measured.Height;
                }
                // Keeps the label bottom inside the chart height. Because labelY is shared across
                // the loop, a clamped value carries over to later labels.
                if (labelY + labelHeight > chart.GetSize().Height)
                {
                    labelY = chart.GetSize().Height - labelHeight;
                }

                RectangleF bounds = new RectangleF((float)(labelX + slotWidth / 2d - axis.LabelWidth / 2f), labelY, axis.LabelWidth, labelHeight);
                int rotation = style.GetRotation();
                // Angles of 0 and ±90 are drawn into a box centred on the slot. Any other angle
                // goes to DrawRotatedText, anchored at rotatedX and rotatedY.
                if (rotation == 0 || rotation == 90 || rotation == -90)
                {
                    TextAlignment horizontal = TextAlignment.Center;
                    TextAlignment vertical = TextAlignment.Center;
                    if (rotation == 90 || rotation == -90)
                    {
                        // For ±90 the box takes the rotated measured size, centred on the slot.
                        // MeasureString with width and height swapped gives the unrotated text
                        // size. The box is raised by half of how much the rotated height exceeds
                        // the text length, and widened to the text height plus 1 when it is
                        // narrower than the rotated height.
                        Size rotatedSize = TextMeasurer2.MeasureText(context, text, rotation, style.GetFont(), bounds.Size, horizontal, vertical);
                        SizeF textSize = TextMeasurer2.MeasureString(context, text, style.GetFont(), new SizeF(bounds.Height, bounds.Width));
                        RectangleF rotatedBounds = new RectangleF((float)(labelX + slotWidth / 2d - rotatedSize.Width / 2), labelY, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        rotatedBounds.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        if (rotatedBounds.Width < rotatedSize.Height)
                        {
                            rotatedBounds.Width = textSize.Height + 1f;
                        }
                        DrawTextRotated(context, Rectangle.Round(rotatedBounds), text, rotation, style.GetFont(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawTextRotated(context, Rectangle.Round(bounds), text, rotation, style.GetFont(), color, horizontal, vertical);
                    }
                }
                else
                {
                    DrawRotatedText(chart.GetRenderContext(), text, new PointF(rotatedX, rotatedY), new SizeF(axis.LabelWidth, labelHeight), rotation, style.GetFont(), color, axis.GetTextFormat());
                }
            }

            // The first category also gets a tick at the edge where the axis starts, the right
            // edge when reversed. It also gets a border half a tick interval outside that edge,
            // drawn only if it lies strictly inside the plot area.
            if (index == 0)
            {
                float firstTick = axis.IsReversed() ? plotArea.Right : plotArea.X;
                if (firstTick >= plotArea.X && firstTick <= plotArea.X + plotArea.Width)
                {
                    DrawSeparator(context, axis, flip, firstTick, axisY, plotArea);
                }
                float firstGridline = firstTick;
                if (axis.IsReversed())
                {
                    firstGridline += (float)(slotWidth * axis.GetTickMarkInterval() / 2d);
                }
                else
                {
                    firstGridline -= (float)(slotWidth * axis.GetTickMarkInterval() / 2d);
                }
                if (firstGridline > plotArea.X && firstGridline < plotArea.X + plotArea.Width)
                {
                    PaintRowBorders(context, axis, flip, firstGridline, axisY, plotArea);
                }
            }

            // A tick goes at the far edge of every GetTickMarkInterval-th slot, and a border half
            // an interval back toward the slot centres. Example: slot 100, interval 2 gives a tick
            // at X+200 after index 1 and a border at X+100.
            if ((index + 1) % axis.GetTickMarkInterval() == 0)
            {
                if (tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width && Math.Abs(lastTick - tickX) > (float)axis.GetAxisLine().GetWidth() / 2f)
                {
                    DrawSeparator(context, axis, flip, tickX, axisY, plotArea);
                    lastTick = tickX;
                }
                float gridline = tickX;
                if (axis.IsReversed())
                {
                    gridline += (float)(slotWidth * axis.GetTickMarkInterval() / 2d);
                }
                else
                {
                    gridline -= (float)(slotWidth * axis.GetTickMarkInterval() / 2d);
                }
                if (gridline > plotArea.X && gridline < plotArea.X + plotArea.Width && Math.Abs(lastGridline - gridline) > (float)axis.GetAxisLine().GetWidth() / 2f)
                {
                    PaintRowBorders(context, axis, flip, gridline, axisY, plotArea);
                    lastGridline = gridline;
                }
            }
        }

        // Level rows are laid out only when levels and items both exist and labels are shown.
        if (levels == null || levels.Length <= 0 || items == null || items.Count <= 0 || axis.LabelSide == 0)
        {
            return;
        }
        // Leaves one spacing per level plus one. Example: 2 levels with spacing 10 gives 30.
        float levelsHeight = (levels.Length + 1) * spacing;
        IList firstLevel = levels[0];
        ListItem firstLevelItem = (ListItem)firstLevel[0];
        string firstText = TextLayoutHelper.FormatValue(firstLevelItem.GetValue(), firstLevelItem.GetNumberFormat(), firstLevelItem.IsSourceLinked());
        // The unrotated height of the first level's first label sets the side 3 offset below.
        Size firstSize = TextMeasurer2.MeasureLayout(axis.GetChart().GetRenderContext(), firstText, 0, style.GetFont(), plotArea.Size, TextAlignment.Center, TextAlignment.Center);
        float baseLine = 0f;
        bool upward = true;
        // labelY moves past the whole level block plus LabelOffset. baseLine is the edge the rows
        // start from, and upward tells LayoutColumns which way they stack.
        if (axis.LabelSide == 1)
        {
            labelY = plotArea.Bottom + levelsHeight + axis.LabelOffset;
            baseLine = plotArea.Bottom;
            upward = false;
        }
        else if (axis.LabelSide == 2)
        {
            labelY = plotArea.Y - levelsHeight - axis.LabelOffset;
            baseLine = plotArea.Y;
            upward = true;
        }
        else if (axis.LabelSide == 3)
        {
            if (!flip)
            {
                labelY = axisY + levelsHeight + axis.LabelOffset - firstSize.Height;
                upward = false;
            }
            else
            {
                labelY = axisY - levelsHeight - axis.LabelOffset + firstSize.Height;
                upward = true;
            }
            baseLine = axisY;
        }
        // Columns start at the right edge when the axis is reversed.
        float startX = axis.IsReversed() ? plotArea.Right : plotArea.X;
        LayoutColumns(context, levels, startX, labelY, spacing, upward, axis, slotWidth, style, alignment, baseLine, plotArea, renderLevels);
    }

    /// <summary>
    /// Draws a tick mark on the axis line at the given position.
    /// </summary>
    private static void DrawSeparator(RenderContext3 context, AxisScale2 axis, bool flip, float x, float y, Rectangle plotArea)
    {
        // The root owner's CrossesAtMaximum reverses the side the tick is drawn on.
        AxisScale2 root = GetRootOwner(axis);
        bool upward = false;
        bool downward = false;
        // Cross draws both halves. Inside points up, or down when flipped; Outside is the
        // opposite. CrossesAtMaximum inverts each of these. Any other kind leaves both flags false
        // and draws nothing.
        switch (axis.GetMajorTickMark())
        {
            case FillKind3.Cross:
                upward = true;
                downward = true;
                break;
            case FillKind3.Inside:
                upward = true;
                if (flip)
                {
                    upward = false;
                    downward = true;
                }
                if (root.CrossesAtMaximum)
                {
                    if (flip)
                    {
                        upward = true;
                        downward = false;
                    }
                    else
                    {
                        upward = false;
                        downward = true;
                    }
                }
                break;
            case FillKind3.Outside:
                downward = true;
                if (flip)
                {
                    downward = false;
                    upward = true;
                }
                if (root.CrossesAtMaximum)
                {
                    if (flip)
                    {
                        upward = false;
                        downward = true;
                    }
                    else
                    {
                        upward = true;
                        downward = false;
                    }
                }
                break;
        }
        // Tick length comes from the label font size, the same helper that widens label spacing
        // above.
        float tickSize = GetTickSize(axis.GetTextStyle().GetFont().Size);
        if (upward)
        {
            // Y grows downward in drawing coordinates, so the upward half runs from y - tickSize
            // to y.
            axis.GetAxisLine().DrawLine(x, y - tickSize, x, y);
        }
        if (downward)
        {
            axis.GetAxisLine().DrawLine(x, y, x, y + tickSize);
        }
    }
}
