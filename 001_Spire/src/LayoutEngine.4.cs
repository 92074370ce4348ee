/*
 * Draws a horizontal chart axis in one of two ways: a date-based category axis measured in
 * base-unit periods, or a numeric value axis placed in proportion between its minimum and maximum.
 * Both methods draw the axis line across the plot area and choose a label band from axis.Position
 * and reverseSide. They then walk axis.Values, drawing labels at the values that qualify and major
 * ticks through DrawTopBorder. LayoutColumn then steps from the minimum in minor units to draw
 * minor ticks through DrawBottomBorder, while LayoutGroup ends with DrawNode and registers the
 * display-unit label with RenderCache. Positions run left to right, or right to left when the axis
 * is reversed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Each value is treated as a day number and placed at the number of base-unit periods it lies
    /// past the minimum, multiplied by the width of one period.
    /// </summary>
    private static void LayoutColumn(RenderContext context, AxisRange axis, bool reverseSide, float axisY, Rectangle plotArea)
    {
        ArrayList values = axis.Values;
        ChartModel2 chartData = axis.GetChartData();
        StrokeDrawing.DrawSegment(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetLineFormat());
        float labelTop = 0f;
        // The offset from the plot edge starts at the text format's alpha level. Axes that show
        // labels (Position not 0) also add the default spacing size as scaled by ScaleTo40Percent.
        float offset = axis.GetTextFormat().GetAlphaLevel();
        if (axis.Position != 0)
        {
            offset += ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        }

        float labelY = 0f;
        // Position 1 puts labels below the plot area and 2 puts them above it. Position 3 puts
        // them beside the axis line, on the side chosen by reverseSide. labelTop is the top of the
        // box for straight text, and labelY is the anchor for other rotations. Any other Position
        // leaves both at 0.
        if (axis.Position == 1)
        {
            labelTop = plotArea.Bottom + offset;
            labelY = plotArea.Bottom + offset;
        }
        else if (axis.Position == 2)
        {
            labelTop = plotArea.Y - offset - axis.LabelHeight;
            labelY = plotArea.Y - offset;
        }
        else if (axis.Position == 3)
        {
            if (reverseSide)
            {
                labelTop = axisY - offset - axis.LabelHeight;
                labelY = axisY - offset;
            }
            else
            {
                labelTop = axisY + offset;
                labelY = axisY + offset;
            }
        }

        TextFormat textFormat = axis.GetTextFormat();
        ArrayList entries;
        ArrayList[] levels;
        bool hasEntries;
        // A non-zero source type reads the alternative label entries and levels instead of the
        // primary ones.
        if (axis.GetSourceType() != 0)
        {
            entries = chartData.GetCategorySource().GetAltLabelEntries();
            levels = chartData.GetCategorySource().GetAltLabelLevels();
            hasEntries = chartData.GetCategorySource().HasAltLabels;
        }
        else
        {
            entries = chartData.GetCategorySource().GetLabelEntries();
            levels = chartData.GetCategorySource().GetLabelLevels();
            hasEntries = chartData.GetCategorySource().HasLabels;
        }

        // Per-entry formats apply when a custom format is set or label levels exist, but only if
        // there is at least one entry. Matching also requires hasEntries.
        bool useEntries = false;
        if (textFormat.HasCustomFormat() && entries.Count > 0)
        {
            useEntries = true;
        }

        if (levels != null && levels.Length > 0 && entries.Count > 0)
        {
            useEntries = true;
        }

        int periodCount;
        int maximum = (int) axis.GetMaximum();
        int minimum = (int) axis.GetMinimum();
        CropMode baseUnit = axis.GetBaseUnit();
        // With between-categories placement, one extra period is added so every value gets its own
        // slot. For example, days 10 to 14 give 5 periods, and each value is shifted by half a
        // period below. Otherwise a zero difference is raised to 1, so the division on the next
        // step never divides by zero.
        if (chartData.GetCategoryAxis().IsBetweenCategories() || chartData.IsBetweenCategories())
        {
            periodCount = GetDateDifference(baseUnit, maximum, minimum, chartData.Uses1904Dates()) + 1;
        }
        else
        {
            periodCount = GetDateDifference(baseUnit, maximum, minimum, chartData.Uses1904Dates());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        // For example, a plot area 500 wide with 5 periods gives 100 per period.
        double periodWidth = (double) plotArea.Width / (double) periodCount;
        float tickPosition;
        if (axis.IsReversed())
        {
            tickPosition = plotArea.X + plotArea.Width;
        }
        else
        {
            tickPosition = plotArea.X;
        }

        SizeF maxLabelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        for (int index = 0; index < values.Count; index++)
        {
            // Values are stored as objects whose string form must parse as an int. int.Parse
            // throws on anything else.
            int value = int.Parse(axis.Values[index].ToString());
            float position = (float) (periodWidth * GetDateDifference(baseUnit, value, minimum, chartData.Uses1904Dates()));
            // The major step is measured from this value to one major unit later, so it follows
            // the length of that actual interval instead of a fixed width.
            float majorStep = (float) (periodWidth * GetDateDifference(baseUnit,
                AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int) axis.GetMajorUnit(), value,
                    chartData.Uses1904Dates()), value, chartData.Uses1904Dates()));
            if (axis.IsBetweenCategories() || chartData.IsBetweenCategories())
            {
                position += (float) (periodWidth / 2d);
            }

            float labelX;
            // tickPosition is advanced before it is checked, so the first major tick lands one
            // major step in from the starting edge, not on the edge itself.
            if (axis.IsReversed())
            {
                labelX = plotArea.X + plotArea.Width - position;
                tickPosition -= majorStep;
            }
            else
            {
                labelX = plotArea.X + position;
                tickPosition += majorStep;
            }

            // Only every GetLabelInterval-th value gets a label, starting with index 0. Axes with
            // Position 0 get no labels.
            if (axis.Position != 0 && index % axis.GetLabelInterval() == 0)
            {
                Color labelColor = textFormat.ForeColor();
                string labelText = FormatCellValue(axis, axis.Values[index]);
                labelColor = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], textFormat.Caption(), labelColor);
                if (useEntries && hasEntries)
                {
                    // The first entry whose day number equals this value overrides both the
                    // default text and the colour.
                    foreach (LabelEntry entry in entries)
                    {
                        if (ListHelper.ToDayNumber(entry.GetValue(), chartData.Uses1904Dates()) == Convert.ToInt32(axis.Values[index]))
                        {
                            labelText = TextLayoutHelper.FormatValue(axis.Values[index], entry.GetFormatCode(), entry.IsSourceLinked());
                            labelColor = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], entry.GetFormatCode(), labelColor);
                            break;
                        }
                    }
                }

                float labelHeight = axis.LabelHeight;
                Size measured = TextMeasurer.MeasureRotatedText(context, labelText, textFormat.GetRotation(),
                    textFormat.GetDefaultSpacing(), maxLabelSize, TextAlignment.Center, TextAlignment.Center);
                // The label box height may shrink to the measured text height but never grows past
                // axis.LabelHeight.
                if (measured.Height < axis.LabelHeight)
                {
                    labelHeight = measured.Height;
                }

                RectangleF labelBounds = new RectangleF(labelX - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, labelHeight);
                int rotation = textFormat.GetRotation();
                // Unrotated and quarter-turn text is drawn in a box centred on labelX. Any other
                // angle is anchored at (labelX, labelY) and drawn with DrawEllipsizedText.
                if (rotation == 0 || rotation == 90 || rotation == -90)
                {
                    DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, textFormat.GetRotation(),
                        textFormat.GetDefaultSpacing(), labelColor, TextAlignment.Center, TextAlignment.Center);
                }
                else
                {
                    DrawEllipsizedText(context, labelText, new PointF(labelX, labelY), new SizeF(axis.LabelWidth, labelHeight),
                        textFormat.GetRotation(), textFormat.GetDefaultSpacing(), labelColor, axis.GetNumberFormat());
                }
            }

            // Major ticks are drawn every GetTickInterval-th value, and only while the position
            // lies inside the plot area, both ends included.
            if (index % axis.GetTickInterval() == 0 && tickPosition >= plotArea.X && tickPosition <= plotArea.X + plotArea.Width)
            {
                DrawTopBorder(context, axis, reverseSide, tickPosition, axisY, plotArea);
            }
        }

        float minorPosition;
        if (axis.IsReversed())
        {
            minorPosition = plotArea.X + plotArea.Width;
        }
        else
        {
            minorPosition = plotArea.X;
        }

        // nextMajor tracks the next major boundary. A minor step that lands exactly on it draws no
        // minor tick, because a major tick belongs there, and nextMajor moves on by one major
        // unit. A step that jumps past the boundary also advances nextMajor.
        int current = minimum;
        int nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int) axis.GetMajorUnit(), minimum,
            axis.GetChartData().Uses1904Dates());
        // The loop body runs at least once. Stepping stops when the minor position leaves the plot
        // area or periodWidth is not positive.
        do
        {
            bool isMinorTick = true;
            int next = AddDateInterval(axis.GetBaseUnit(), axis.GetMinorUnitType(), (int) axis.GetMinorUnit(), current,
                axis.GetChartData().Uses1904Dates());
            if (next == nextMajor)
            {
                isMinorTick = false;
                nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int) axis.GetMajorUnit(), nextMajor,
                    axis.GetChartData().Uses1904Dates());
            }

            if (next >= nextMajor)
            {
                nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int) axis.GetMajorUnit(), nextMajor,
                    axis.GetChartData().Uses1904Dates());
            }

            // The distance covered by one minor interval is converted to pixels with the same
            // per-period width used for the labels.
            float step = (float) (periodWidth * GetDateDifference(baseUnit, next, current, axis.GetChartData().Uses1904Dates()));
            if (axis.IsReversed())
            {
                minorPosition -= step;
            }
            else
            {
                minorPosition += step;
            }

            if (isMinorTick && minorPosition >= plotArea.X && minorPosition <= plotArea.X + plotArea.Width)
            {
                DrawBottomBorder(context, axis, reverseSide, minorPosition, axisY, plotArea);
            }

            current = next;
        }
        while (periodWidth > 0 && minorPosition >= plotArea.X && minorPosition <= plotArea.X + plotArea.Width);
    }

    /// <summary>
    /// Lays out a numeric value axis. Values are placed linearly between GetMinimum and GetMaximum.
    /// Nothing is drawn when CheckRectangleSize returns true for the plot area.
    /// </summary>
    internal static void LayoutGroup(RenderContext context, AxisRange axis, bool reverseSide, float axisY, Rectangle plotArea, ChartSeries2 series)
    {
        if (GeometryHelper.CheckRectangleSize(plotArea))
            return;
        SymbolSet symbols = series.TargetKind();
        TextFormat textFormat = axis.GetTextFormat();
        // The number format comes from the series' first data point. It is used only when the text
        // format has a custom format and that point exists.
        DataPoint firstPoint = series.Values2().GetItem(0);
        string formatCode = firstPoint != null ? firstPoint.GetFormatCode() : null;
        bool sourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
        bool useCustomFormat = false;
        if (textFormat.HasCustomFormat() && firstPoint != null)
        {
            useCustomFormat = true;
        }

        StrokeDrawing.DrawSegment(context, plotArea.X, axisY, plotArea.Right, axisY, axis.GetLineFormat());
        ShapeController unitLabel = axis.GetDisplayUnitLabel();
        float labelTop = 0f;
        // The spacing is twice the scaled default spacing. It pushes labels away from the axis
        // when they sit below, and it is subtracted from the band height when the label box is
        // sized.
        float spacing = 2f * ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        float halfWidth = axis.LabelWidth / 2f;
        // The display-unit label is set just past the label band when labels are below. When
        // labels are above, it is set one label-height above the band top. Its X is then
        // right-aligned to the plot area.
        if (axis.Position == 1)
        {
            labelTop = plotArea.Bottom;
            labelTop += spacing;
            unitLabel.GetEngine().Bounds.Y = (int) (labelTop + axis.LabelBandHeight);
        }
        else if (axis.Position == 2)
        {
            labelTop = plotArea.Y - axis.LabelBandHeight;
            unitLabel.GetEngine().Bounds.Y = (int) labelTop - unitLabel.GetEngine().GetHeight();
        }
        else if (axis.Position == 3)
        {
            if (reverseSide)
            {
                labelTop = axisY - axis.LabelBandHeight;
                unitLabel.GetEngine().Bounds.Y = (int) labelTop - unitLabel.GetEngine().GetHeight();
            }
            else
            {
                labelTop = axisY;
                labelTop += spacing;
                unitLabel.GetEngine().Bounds.Y = (int) (labelTop + axis.LabelBandHeight);
            }
        }

        unitLabel.GetEngine().Bounds.X = plotArea.Right - unitLabel.GetEngine().Bounds.Width;
        if (axis.IsReversed())
        {
            for (int index = axis.Values.Count - 1; index >= 0; index--)
            {
                double value = (double) axis.Values[index];
                bool onMajorUnit;
                // A value is kept only when its rounded distance to the previous value equals the
                // major unit. For the first two indices the next value is used instead, and a
                // value with no next neighbour is always kept. For example, with values 0, 20, 40
                // and a major unit of 20, all three are kept.
                if (index - 1 > 0)
                {
                    onMajorUnit = Math.Abs(GeometryHelper.RoundedDifference(value, (double) axis.Values[index - 1])) == axis.GetMajorUnit();
                }
                else
                {
                    onMajorUnit = index + 1 >= axis.Values.Count ||
                                  Math.Abs(GeometryHelper.RoundedDifference(value, (double) axis.Values[index + 1])) == axis.GetMajorUnit();
                }

                if (!onMajorUnit)
                    continue;
                // On a reversed axis the position is measured from the maximum. For example, with
                // a minimum of 0, a maximum of 100 and a width of 400, the value 25 lands at X +
                // 300.
                float position = (float) (plotArea.X + (axis.GetMaximum() - value) / (axis.GetMaximum() - axis.GetMinimum()) * plotArea.Width);
                if (axis.Position != 0)
                {
                    // Percentage series show values divided by 100 and switch to a different
                    // format code.
                    if (ListHelper.IsPercentage(symbols))
                    {
                        value /= 100d;
                        formatCode = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
                    }

                    Color labelColor = textFormat.ForeColor();
                    // The value is multiplied by ten to the power of the display-unit label's
                    // status, taken as an int. For example, a status of -3 turns 5000 into 5.
                    value *= Math.Pow(10d, (double) (int) axis.GetDisplayUnitLabel().GetStatus());
                    string labelText;
                    // The first point's own format code is used only when a custom format was
                    // detected. Otherwise the axis formats the value and the caption supplies the
                    // colour.
                    if (useCustomFormat)
                    {
                        labelText = TextLayoutHelper.FormatValue((object) value, formatCode, sourceLinked);
                        labelColor = TextLayoutHelper.ParseColorOrDefault((object) value, formatCode, labelColor);
                    }
                    else
                    {
                        labelText = FormatCellValue(axis, (object) value);
                        labelColor = TextLayoutHelper.ParseColorOrDefault((object) value, textFormat.Caption(), labelColor);
                    }

                    // The label box is centred on the position and spans the band height minus the
                    // spacing.
                    RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.LabelWidth, axis.LabelBandHeight - spacing);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, textFormat.GetRotation(),
                        textFormat.GetDefaultSpacing(), labelColor, TextAlignment.Center, TextAlignment.Center);
                }

                // The major tick is drawn at every kept value, even when Position 0 suppresses the
                // labels.
                DrawTopBorder(context, axis, reverseSide, position, axisY, plotArea);
            }
        }
        else
        {
            // This is the same walk in ascending order, with the position measured from the
            // minimum. The value 25 on a 0 to 100 axis 400 wide lands at X + 100.
            for (int index = 0; index < axis.Values.Count; index++)
            {
                double value = (double) axis.Values[index];
                bool onMajorUnit;
                if (index - 1 > 0)
                {
                    onMajorUnit = Math.Abs(GeometryHelper.RoundedDifference(value, (double) axis.Values[index - 1])) == axis.GetMajorUnit();
                }
                else
                {
                    onMajorUnit = index + 1 >= axis.Values.Count ||
                                  Math.Abs(GeometryHelper.RoundedDifference(value, (double) axis.Values[index + 1])) == axis.GetMajorUnit();
                }

                if (!onMajorUnit)
                    continue;
                // A value equal to the minimum lands exactly on plotArea.X, and a value equal to
                // the maximum lands on its right edge.
                float position = (float) (plotArea.X + (value - axis.GetMinimum()) / (axis.GetMaximum() - axis.GetMinimum()) * plotArea.Width);
                if (axis.Position != 0)
                {
                    if (ListHelper.IsPercentage(symbols))
                    {
                        value /= 100d;
                        formatCode = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
                    }

                    Color labelColor = textFormat.ForeColor();
                    value *= Math.Pow(10d, (double) (int) axis.GetDisplayUnitLabel().GetStatus());
                    string labelText;
                    if (useCustomFormat)
                    {
                        labelText = TextLayoutHelper.FormatValue((object) value, formatCode, sourceLinked);
                        labelColor = TextLayoutHelper.ParseColorOrDefault((object) value, formatCode, labelColor);
                    }
                    else
                    {
                        labelText = FormatCellValue(axis, (object) value);
                        labelColor = TextLayoutHelper.ParseColorOrDefault((object) value, textFormat.Caption(), labelColor);
                    }

                    RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.LabelWidth, axis.LabelBandHeight - spacing);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, textFormat.GetRotation(),
                        textFormat.GetDefaultSpacing(), labelColor, TextAlignment.Center, TextAlignment.Center);
                }

                DrawTopBorder(context, axis, reverseSide, position, axisY, plotArea);
            }
        }

        // After all ticks and labels are drawn, DrawNode spans the full plot width, and the
        // positioned unit label is registered against the chart data.
        DrawNode(context, axis, reverseSide, axisY, (float) plotArea.X, (float) plotArea.Right, plotArea);
        RenderCache.Register(axis.GetChartData(), unitLabel);
    }
}
