/*
 * Draws the tick labels, tick marks and axis line for two chart axes on a RenderContext, reading
 * scale, style and layout from a Canvas2. RenderTreeLevel handles a vertical axis whose distances
 * are measured in whole base units through CalculateDateDifference and stepped with
 * AddDateInterval. It draws major labels and ticks, then walks the minor intervals.
 * RenderTreeNodes handles a horizontal numeric axis, optionally logarithmic. It places values
 * linearly between minimum and maximum, positions the display-unit label, and finishes by calling
 * LayoutLabelRow and rendering that label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Lays out the vertical axis in base units: the plot height is split into count equal slots.
    /// Each axis value's label is placed by its unit distance from the minimum, while major ticks
    /// are placed by accumulating one major interval per value. A final loop walks minor intervals
    /// from the minimum.
    /// </summary>
    private static void RenderTreeLevel(RenderContext context, Canvas2 canvas, bool farSide, float axisPosition, Rectangle plotRect)
    {
        ArrayList values = canvas.AxisValues;
        PlotArea2 plotArea = canvas.GetPlotArea();
        // The axis line always spans the full plot height at axisPosition, even when no labels are
        // drawn.
        canvas.GetAxisLine().Draw(axisPosition, (float)plotRect.Y, axisPosition, (float)plotRect.Bottom);
        float labelX = 0f;
        float offset = canvas.GetLabelStyle().GetOffset();
        TextAlignment alignment = TextAlignment.Left;

        // LabelPosition 1 puts labels left of the plot, 2 right of it, and 3 beside the axis line
        // itself, on the side chosen by farSide; any other value leaves labelX at 0.
        if (canvas.LabelPosition == 1)
        {
            labelX = plotRect.X - canvas.LabelWidth - offset;
        }
        else if (canvas.LabelPosition == 2)
        {
            labelX = plotRect.Right + offset;
            alignment = TextAlignment.Right;
        }
        else if (canvas.LabelPosition == 3)
        {
            if (!farSide)
            {
                labelX = axisPosition - offset - canvas.LabelWidth;
            }
            else
            {
                labelX = axisPosition + offset;
                alignment = TextAlignment.Right;
            }
        }

        LabelStyle style = canvas.GetLabelStyle();
        ArrayList cellLabels;
        ArrayList[] cellLevels;
        // A nonzero axis kind reads labels and levels from the data cache's secondary lists, and
        // zero reads the primary ones.
        if (canvas.GetAxisKind() != 0)
        {
            cellLabels = plotArea.GetDataCache().GetSecondaryLabels();
            cellLevels = plotArea.GetDataCache().GetSecondaryLevels();
        }
        else
        {
            cellLabels = plotArea.GetDataCache().GetPrimaryLabels();
            cellLevels = plotArea.GetDataCache().GetPrimaryLevels();
        }

        // Cell labels are used when the style is linked to source, or when level data exists;
        // either way at least one cell label is required.
        bool useCellLabels = false;
        if (style.IsLinkedToSource() && cellLabels.Count > 0)
        {
            useCellLabels = true;
        }
        if (cellLevels != null && cellLevels.Length > 0 && cellLabels.Count > 0)
        {
            useCellLabels = true;
        }

        // Minimum and maximum are truncated to int, since every unit calculation below works on
        // whole values.
        int maximum = (int)canvas.GetMaximum();
        int minimum = (int)canvas.GetMinimum();
        ScaleInfo baseScale = canvas.GetBaseUnitScale();
        bool date1904 = canvas.GetPlotArea().UsesDate1904();

        int count;
        // With cross-between or centered categories each endpoint gets its own slot, hence the +1.
        // For example, if CalculateDateDifference yields 10, count is 11 and a 220-pixel plot
        // gives 20 per unit. Otherwise a zero difference is raised to 1 so the division below
        // never divides by zero.
        if (plotArea.GetChartFormat().IsCrossBetween() || plotArea.IsCategoryCentered())
        {
            count = CalculateDateDifference(baseScale, maximum, minimum, date1904) + 1;
        }
        else
        {
            count = CalculateDateDifference(baseScale, maximum, minimum, date1904);
            if (count == 0)
            {
                count = 1;
            }
        }

        double unitHeight = (double)plotRect.Height / (double)count;
        float tickPosition;
        // Ticks start at the top edge when reversed and at the bottom otherwise, then move one
        // major step per value.
        if (canvas.IsReversed())
        {
            tickPosition = plotRect.Y;
        }
        else
        {
            tickPosition = plotRect.Y + plotRect.Height;
        }

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(canvas.AxisValues[index]);
            // The label's distance is measured from the minimum, not accumulated, so it stays
            // correct even if steps vary.
            int units = CalculateDateDifference(baseScale, value, minimum, date1904);
            float labelOffset = (float)(unitHeight * units);
            // step is the pixel length of one major interval starting at this value; it moves
            // tickPosition, not the label.
            int nextValue = AddDateInterval(canvas.GetBaseUnitScale(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), value, date1904);
            float step = (float)(unitHeight * CalculateDateDifference(baseScale, nextValue, value, date1904));
            // Between-tick or centered labels shift half a slot. For example, 3 units at 20 per
            // unit gives 60, plus 10, so 70.
            if (canvas.IsBetweenTicks() || plotArea.IsCategoryCentered())
            {
                labelOffset += (float)(unitHeight / 2d);
            }

            float labelY;
            // Reversed axes grow downward from the top; otherwise the offset is subtracted from
            // the bottom. For example, 70 above the bottom of a plot with Y 0 and height 220 gives
            // labelY 150.
            if (canvas.IsReversed())
            {
                tickPosition += step;
                labelY = plotRect.Y + labelOffset;
            }
            else
            {
                tickPosition -= step;
                labelY = plotRect.Y + plotRect.Height - labelOffset;
            }
            // Subtracting half the label height centres the label box vertically on the computed
            // position.
            labelY -= canvas.LabelHeight / 2f;

            // Only every GetLabelInterval-th value is labelled; the interval must be nonzero,
            // since modulo by zero throws.
            if (canvas.LabelPosition != 0 && index % canvas.GetLabelInterval() == 0)
            {
                string text;
                Color color = style.GetFontColor();
                if (useCellLabels)
                {
                    string format;
                    bool sourceLinked;
                    // Values beyond the cell-label list fall back to an empty format that is not
                    // source-linked.
                    if (index < cellLabels.Count)
                    {
                        format = ((CellValue4)cellLabels[index]).GetNumberFormat();
                        sourceLinked = ((CellValue4)cellLabels[index]).IsSourceLinked();
                    }
                    else
                    {
                        format = "";
                        sourceLinked = false;
                    }
                    text = TextFormatter2.ApplyFormat(plotArea.GetFormatContext(), canvas.AxisValues[index], format, sourceLinked);
                    color = TextFormatter2.ApplyFormat(canvas.AxisValues[index], format, color);
                }
                else
                {
                    text = FormatCellValue(canvas, canvas.AxisValues[index]);
                    color = TextFormatter2.ApplyFormat(canvas.AxisValues[index], style.GetNumberFormat(), color);
                }
                RectangleF bounds = new RectangleF(labelX, labelY, canvas.LabelWidth, canvas.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
            }

            // tickPosition is moved before this test, so the first major tick sits one step from
            // the starting edge; ticks outside the plot are skipped.
            if (index % canvas.GetTickInterval() == 0 && tickPosition >= plotRect.Y && tickPosition <= plotRect.Y + plotRect.Height)
            {
                WrapSegment(context, canvas, farSide, axisPosition, tickPosition);
            }
        }

        // Minor positions restart from the same edge the major ticks started from.
        float minorPosition;
        if (canvas.IsReversed())
        {
            minorPosition = plotRect.Y;
        }
        else
        {
            minorPosition = plotRect.Y + plotRect.Height;
        }

        // previous tracks the last minor value and nextMajor the next major value, both starting
        // from the minimum.
        int previous = minimum;
        int nextMajor = AddDateInterval(canvas.GetBaseUnitScale(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), minimum, date1904);
        do
        {
            bool draw = true;
            int current = AddDateInterval(canvas.GetBaseUnitScale(), canvas.GetMinorUnitScale(), (int)canvas.GetMinorUnit(), previous, date1904);
            // A minor value landing exactly on a major value is not drawn, because a major tick
            // occupies that spot; nextMajor then advances.
            if (current == nextMajor)
            {
                draw = false;
                nextMajor = AddDateInterval(canvas.GetBaseUnitScale(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), nextMajor, date1904);
            }
            // This second advance keeps nextMajor ahead when a minor step has passed it.
            if (current >= nextMajor)
            {
                nextMajor = AddDateInterval(canvas.GetBaseUnitScale(), canvas.GetMajorUnitScale(), (int)canvas.GetMajorUnit(), nextMajor, date1904);
            }

            float minorStep = (float)(unitHeight * CalculateDateDifference(baseScale, current, previous, date1904));
            // A zero-length minor step would never leave the plot, so the loop stops here instead
            // of spinning forever.
            if (minorStep == 0f)
            {
                break;
            }
            if (canvas.IsReversed())
            {
                minorPosition += minorStep;
            }
            else
            {
                minorPosition -= minorStep;
            }

            // The loop ends once a minor position falls outside the plot's vertical range.
            if (draw && minorPosition >= plotRect.Y && minorPosition <= plotRect.Y + plotRect.Height)
            {
                LayoutLabels(context, canvas, farSide, axisPosition, minorPosition, plotRect);
            }
            previous = current;
        }
        while (minorPosition >= plotRect.Y && minorPosition <= plotRect.Y + plotRect.Height);
    }

    /// <summary>
    /// Lays out a horizontal value axis. Positions run linearly from minimum at plotRect.X to
    /// maximum at plotRect.Right, or mirrored when reversed. Values not spaced one major unit from
    /// their neighbour are skipped, and LayoutRow is called at each kept position.
    /// </summary>
    internal static void RenderTreeNodes(RenderContext context, Canvas2 canvas, bool farSide, float axisPosition, Rectangle plotRect, Series2 series)
    {
        // An empty plot rectangle draws nothing, including the display-unit label.
        if (MathHelper.IsEmpty(plotRect))
        {
            return;
        }

        canvas.GetAxisLine().Draw((float)plotRect.X, axisPosition, (float)plotRect.Right, axisPosition);
        PlotArea2 plotArea = canvas.GetPlotArea();
        ElementLayout unitLabel = canvas.GetDisplayUnitLabel();
        float labelY = 0f;
        float offset = canvas.GetLabelStyle().GetOffset();

        // Position 1 puts labels below the plot with the unit label under them. Position 2 puts
        // both above the plot, the unit label topmost. Position 3 follows the axis line, above it
        // when farSide.
        if (canvas.LabelPosition == 1)
        {
            labelY = plotRect.Bottom + offset;
            unitLabel.GetFrame().Bounds.Y = (int)(labelY + canvas.LabelHeight);
        }
        else if (canvas.LabelPosition == 2)
        {
            labelY = plotRect.Y - offset - canvas.LabelHeight;
            unitLabel.GetFrame().Bounds.Y = (int)labelY - unitLabel.GetFrame().Bounds.Height;
        }
        else if (canvas.LabelPosition == 3)
        {
            if (farSide)
            {
                labelY = axisPosition - offset - canvas.LabelHeight;
                unitLabel.GetFrame().Bounds.Y = (int)labelY - unitLabel.GetFrame().Bounds.Height;
            }
            else
            {
                labelY = axisPosition + offset;
                unitLabel.GetFrame().Bounds.Y = (int)(labelY + canvas.LabelHeight);
            }
        }

        // The display-unit label is right-aligned to the plot's right edge.
        unitLabel.GetFrame().Bounds.X = plotRect.Right - unitLabel.GetFrame().Bounds.Width;
        LabelStyle style = canvas.GetLabelStyle();
        // The first data point's number format is used for every label; when no point exists, the
        // format is empty and not linked.
        DataPoint2 firstPoint = series.GetDataPoints().GetAt(0);
        string pointFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool sourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
        bool usePointFormat = false;
        if (style.IsLinkedToSource() && firstPoint != null)
        {
            usePointFormat = true;
        }

        ArrayList values = canvas.AxisValues;
        double maximum;
        // For logarithmic axes the bounds and major unit are converted into axis space, matching
        // the values in AxisValues.
        if (canvas.IsLogarithmic())
        {
            maximum = canvas.ToAxisValue(canvas.GetMaximum());
        }
        else
        {
            maximum = canvas.GetMaximum();
        }
        double minimum;
        if (canvas.IsLogarithmic())
        {
            minimum = canvas.ToAxisValue(canvas.GetMinimum());
        }
        else
        {
            minimum = canvas.GetMinimum();
        }
        double majorUnit;
        if (canvas.IsLogarithmic())
        {
            majorUnit = canvas.ToAxisValue(canvas.GetMajorUnit());
        }
        else
        {
            majorUnit = canvas.GetMajorUnit();
        }

        // The reversed branch only walks the values backwards and mirrors positions; its skip rule
        // and drawing match the forward branch.
        if (canvas.IsReversed())
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue;
                if (canvas.IsLogarithmic())
                {
                    labelValue = canvas.FromAxisValue(value);
                }
                else
                {
                    labelValue = value;
                }

                // Indexes 0 and 1 compare with the next value, and later ones with the previous. A
                // value is kept only when the absolute MathHelper.Difference equals majorUnit
                // exactly. For example, with 0, 20, 40, 50 and major unit 20, 50 is skipped. A
                // single value is never skipped.
                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count && Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                {
                    continue;
                }

                // Mirrored mapping: with minimum 0, maximum 100 and width 400, value 25 gives X +
                // 300.
                float position = (float)(plotRect.X + (maximum - value) / (maximum - minimum) * plotRect.Width);
                if (canvas.LabelPosition != 0)
                {
                    string text;
                    Color color = style.GetFontColor();
                    // Non-logarithmic labels are scaled by ten to the display unit; for example, 5
                    // with display unit 3 becomes 5000. Logarithmic labels use FromAxisValue
                    // instead.
                    if (!canvas.IsLogarithmic())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)canvas.GetDisplayUnitLabel().GetDisplayUnit());
                    }
                    if (usePointFormat)
                    {
                        text = TextFormatter2.ApplyFormat(plotArea.GetFormatContext(), labelValue, pointFormat, sourceLinked);
                        color = TextFormatter2.ApplyFormat(labelValue, pointFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(canvas, labelValue);
                        color = TextFormatter2.ApplyFormat(labelValue, style.GetNumberFormat(), color);
                    }
                    // The label box is centred horizontally on the value's position.
                    RectangleF bounds = new RectangleF(position - canvas.LabelWidth / 2f, labelY, canvas.LabelWidth, canvas.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // LayoutRow runs for every kept value, whether or not labels are shown.
                LayoutRow(context, canvas, farSide, position, axisPosition, plotRect);
            }
        }
        else
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue;
                if (canvas.IsLogarithmic())
                {
                    labelValue = canvas.FromAxisValue(value);
                }
                else
                {
                    labelValue = value;
                }

                if (index - 1 <= 0)
                {
                    if (index + 1 < values.Count && Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                {
                    continue;
                }

                // Forward mapping: with minimum 0, maximum 100 and width 400, value 25 gives X +
                // 100.
                float position = (float)(plotRect.X + (value - minimum) / (maximum - minimum) * plotRect.Width);
                if (canvas.LabelPosition != 0)
                {
                    string text;
                    Color color = style.GetFontColor();
                    if (!canvas.IsLogarithmic())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)canvas.GetDisplayUnitLabel().GetDisplayUnit());
                    }
                    if (usePointFormat)
                    {
                        text = TextFormatter2.ApplyFormat(plotArea.GetFormatContext(), labelValue, pointFormat, sourceLinked);
                        color = TextFormatter2.ApplyFormat(labelValue, pointFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(canvas, labelValue);
                        color = TextFormatter2.ApplyFormat(labelValue, style.GetNumberFormat(), color);
                    }
                    RectangleF bounds = new RectangleF(position - canvas.LabelWidth / 2f, labelY, canvas.LabelWidth, canvas.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }
                LayoutRow(context, canvas, farSide, position, axisPosition, plotRect);
            }
        }

        // After all values, LayoutLabelRow spans the full plot width. The unit label renders last,
        // using the frame bounds set above.
        LayoutLabelRow(context, canvas, farSide, axisPosition, (float)plotRect.X, (float)plotRect.Right, plotRect);
        unitLabel.Render();
    }
}
