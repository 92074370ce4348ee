/*
 * Draws the gridlines, tick marks and labels of an axis that runs vertically, with positions
 * worked out from date or category differences between axis values. LayoutRows does the main work.
 * It draws the axis line, then places one label and one major tick for each entry in the axis
 * Values. It then walks from the minimum in minor-unit steps and calls LayoutBlock to draw each
 * minor tick that does not fall on a major step. LayoutItems is separate: it draws one horizontal
 * line for each label entry, stepping the position by each entry's node count.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    private static void LayoutItems(RenderContext context, ItemList items, float startX, float endX, float startY, AxisRange axis, double scale)
    {
        // The first line is drawn only after the first increment, so no line is ever drawn at
        // startY itself. Each later line is offset from the one before, so the positions
        // accumulate.
        float yPos = startY;
        int count = 0;
        while (count < items.Count)
        {
            LabelEntry entry = (LabelEntry)items.GetItem(count);
            int nodes = CountNodes(entry);
            float increment = (float)(nodes * scale);
            if (axis.IsTopToBottom())
            {
                yPos += increment;
            }
            else
            {
                yPos -= increment;
            }
            // The segment is horizontal: both ends share yPos and run from startX to endX.
            StrokeDrawing.DrawSegment(context, startX, yPos, endX, yPos, axis.GetLineStyle());
            count++;
        }
    }

    /// <summary>
    /// Draws one horizontal minor tick at (xPos, yPos), to the right, the left or both. Cross draws
    /// both sides. Outside defaults to the right and Inside to the left, and each swaps side when
    /// mirrored. When the resolved cross axis is reversed, the choice flips again: Outside ends up
    /// on the left when not mirrored and on the right when mirrored. Any other tick type draws
    /// nothing.
    /// </summary>
    private static void LayoutBlock(RenderContext context, AxisRange axis, bool mirrored, float xPos, float yPos, Rectangle bounds)
    {
        AxisRange crossAxis = ResolveStyle(axis);
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.GetTickMarkType())
        {
            case Alignment6.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Alignment6.Outside:
                drawRight = true;
                if (mirrored)
                {
                    drawRight = false;
                    drawLeft = true;
                }
                if (crossAxis.IsReversed)
                {
                    if (mirrored)
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                    else
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                }
                break;
            case Alignment6.Inside:
                drawLeft = true;
                if (mirrored)
                {
                    drawLeft = false;
                    drawRight = true;
                }
                if (crossAxis.IsReversed)
                {
                    if (mirrored)
                    {
                        drawRight = false;
                        drawLeft = true;
                    }
                    else
                    {
                        drawRight = true;
                        drawLeft = false;
                    }
                }
                break;
        }
        // Tick length comes from the size of the text format's default spacing, passed through
        // ScaleTo28Percent, so ticks grow with the label font.
        float length = ScaleTo28Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        if (drawRight)
        {
            StrokeDrawing.DrawSegment(context, xPos, yPos, xPos + length, yPos, axis.GetLineStyle());
        }
        if (drawLeft)
        {
            StrokeDrawing.DrawSegment(context, xPos - length, yPos, xPos, yPos, axis.GetLineStyle());
        }
    }

    private static void LayoutRows(RenderContext context, AxisRange axis, bool mirrored, float xPos, Rectangle bounds)
    {
        ArrayList values = axis.Values;
        ChartModel2 chartData = axis.GetChartData();
        // The axis line spans the full height of the bounds at xPos.
        StrokeDrawing.DrawSegment(context, xPos, bounds.Y, xPos, bounds.Bottom, axis.GetLineStyle());
        float labelX = 0f;
        float gap = axis.GetTextFormat().GetAlphaLevel();
        TextAlignment horizontalAlignment = TextAlignment.Right;
        // LabelPosition 1 puts labels left of the plot, right-aligned against the gap. Position 2
        // puts them right of the plot, left-aligned. Position 3 puts them beside the axis line, on
        // the side set by mirrored. Position 0 leaves labelX at 0, and the drawing loop then skips
        // labels entirely.
        if (axis.LabelPosition == 1)
        {
            labelX = bounds.X - axis.LabelWidth - gap;
        }
        else if (axis.LabelPosition == 2)
        {
            labelX = bounds.Right + gap;
            horizontalAlignment = TextAlignment.Left;
        }
        else if (axis.LabelPosition == 3)
        {
            if (mirrored)
            {
                labelX = xPos + gap;
                horizontalAlignment = TextAlignment.Left;
            }
            else
            {
                labelX = xPos - gap - axis.LabelWidth;
            }
        }

        TextFormat format = axis.GetTextFormat();
        ArrayList labels;
        ArrayList[] levels;
        bool hasLabels;
        // A nonzero orientation reads value labels; orientation 0 reads category labels.
        if ((int)axis.GetOrientation() != 0)
        {
            labels = chartData.GetLabelSource().GetValueLabels();
            levels = chartData.GetLabelSource().GetValueLevels();
            hasLabels = chartData.GetLabelSource().HasValueLabels;
        }
        else
        {
            labels = chartData.GetLabelSource().GetCategoryLabels();
            levels = chartData.GetLabelSource().GetCategoryLevels();
            hasLabels = chartData.GetLabelSource().HasCategoryLabels;
        }

        bool useCustomLabels = false;
        // Either custom labels in the format or multi-level labels turn on the per-entry lookup,
        // but only when at least one label exists.
        if (format.HasCustomLabels() && labels.Count > 0)
        {
            useCustomLabels = true;
        }
        if (levels != null && levels.Length > 0 && labels.Count > 0)
        {
            useCustomLabels = true;
        }

        int slotCount;
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        CropMode baseUnit = axis.GetBaseUnit();
        // Between-categories or bar charts give each date its own slot, hence the +1. For example,
        // a minimum of 10 and a maximum of 14 with a difference of 4 gives 5 slots; a height of
        // 200 then gives a slotHeight of 40. Otherwise, a zero difference is raised to 1 so the
        // division below never divides by zero.
        if (chartData.GetAxisOptions().IsBetweenCategories() || chartData.HasBarSeries())
        {
            slotCount = GetDateDifference(baseUnit, maximum, minimum, chartData.IsDate1904()) + 1;
        }
        else
        {
            slotCount = GetDateDifference(baseUnit, maximum, minimum, chartData.IsDate1904());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        float tickHeight = 0f;
        float labelY = 0f;
        // Major ticks start at the top or bottom edge and move in the axis direction.
        float tickY;
        if (axis.IsTopToBottom())
        {
            tickY = bounds.Y;
        }
        else
        {
            tickY = bounds.Y + bounds.Height;
        }

        for (int index = 0; index < values.Count; index++)
        {
            // Each value must parse as an integer; a non-integer string makes int.Parse throw.
            int value = int.Parse(axis.Values[index].ToString());
            int offset = GetDateDifference(baseUnit, value, minimum, chartData.IsDate1904());
            float labelOffset = (float)(slotHeight * offset);
            // tickHeight is the distance from this value to value plus one major unit, so each
            // major tick is placed one major step beyond the previous one.
            tickHeight = (float)(slotHeight * GetDateDifference(baseUnit, AddDateInterval(baseUnit, axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), value, chartData.IsDate1904()), value, chartData.IsDate1904()));
            if (axis.IsBetweenTickMarks() || chartData.HasBarSeries())
            {
                // Centres the label in its slot. With offset 2 and slotHeight 40, labelOffset is
                // 80 + 20 = 100.
                labelOffset += (float)(slotHeight / 2d);
            }
            if (axis.IsTopToBottom())
            {
                tickY += tickHeight;
                labelY = bounds.Y + labelOffset;
            }
            else
            {
                tickY -= tickHeight;
                labelY = bounds.Y + bounds.Height - labelOffset;
            }
            // Shifts the label box up by half its height so the label is vertically centred on
            // labelY.
            labelY -= axis.LabelHeight / 2f;

            // The tick-label skip is used as a modulus, so it must be nonzero.
            if (axis.LabelPosition != 0 && index % axis.GetTickLabelSkip() == 0)
            {
                string text;
                Color color = format.ForeColor();
                // The default text and colour come from the cell value and the format caption. The
                // first label entry whose category index equals the value then overrides both.
                if (useCustomLabels && hasLabels)
                {
                    text = FormatCellValue(axis, axis.Values[index]);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], format.Caption(), color);
                    foreach (LabelEntry entry in labels)
                    {
                        if (ListHelper.GetCategoryIndex(entry.GetIndex(), chartData.IsDate1904()) == Convert.ToInt32(axis.Values[index]))
                        {
                            string entryText = entry.GetText();
                            bool entryFormatted = entry.IsFormatted();
                            text = TextLayoutHelper.FormatValue(axis.Values[index], entryText, entryFormatted);
                            color = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], entryText, color);
                            break;
                        }
                    }
                }
                else
                {
                    text = FormatCellValue(axis, axis.Values[index]);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], format.Caption(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), color, horizontalAlignment, TextAlignment.Center);
            }

            // Major ticks are drawn through DrawTextRun, and only while tickY stays inside the
            // bounds.
            if (index % axis.GetTickMarkSkip() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
            {
                DrawTextRun(context, axis, mirrored, xPos, tickY);
            }
        }

        float minorY;
        if (axis.IsTopToBottom())
        {
            minorY = bounds.Y;
        }
        else
        {
            minorY = bounds.Y + bounds.Height;
        }
        int current = minimum;
        // nextMajor tracks the next major position so that minor ticks landing on it are not drawn
        // twice. For example, with minimum 10, major 5 and minor 1, ticks are drawn at 11 to 14,
        // 15 is skipped, and nextMajor moves to 20.
        int nextMajor = AddDateInterval(baseUnit, axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), minimum, chartData.IsDate1904());
        do
        {
            bool drawMinor = true;
            int nextMinor = AddDateInterval(baseUnit, axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), current, chartData.IsDate1904());
            if (nextMinor == nextMajor)
            {
                drawMinor = false;
                nextMajor = AddDateInterval(baseUnit, axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, chartData.IsDate1904());
            }
            // If a minor step jumps past the next major position, nextMajor is advanced so that
            // later comparisons stay ahead of current.
            if (nextMinor >= nextMajor)
            {
                nextMajor = AddDateInterval(baseUnit, axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, chartData.IsDate1904());
            }
            float step = (float)(slotHeight * GetDateDifference(baseUnit, nextMinor, current, chartData.IsDate1904()));
            // A zero step, such as a zero minor unit, would keep minorY in place forever, so the
            // loop stops here.
            if (step == 0f)
            {
                break;
            }
            if (axis.IsTopToBottom())
            {
                minorY += step;
            }
            else
            {
                minorY -= step;
            }
            if (drawMinor && minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height)
            {
                LayoutBlock(context, axis, mirrored, xPos, minorY, bounds);
            }
            current = nextMinor;
        }
        while (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height);
    }
}
