/*
 * Lays out the axis line, labels and tick marks for two kinds of chart axis. LayoutLines handles a
 * vertical axis whose values are measured with CountUnits and NextUnit in the chart's base time
 * unit, and it spaces them in equal slots. LayoutRuns handles a horizontal axis whose values are
 * placed linearly, or on a log scale, between minimum and maximum. Both set the axis line through
 * crossPosition first, then choose the label strip from LabelPosition, then walk axis.Values,
 * formatting and drawing each label and passing tick or separator drawing to the struct's other
 * helpers. Labels take the source data's format when the style is source-linked, otherwise
 * FormatLabel and the style's own format code.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Draws a vertical axis at x = crossPosition: major labels and ticks in one pass over
    /// axis.Values, then minor ticks in a second walk from the minimum.
    /// </summary>
    private static void LayoutLines(RenderContext3 context, AxisScale2 axis, bool mirrored, float crossPosition, Rectangle plotArea)
    {
        ArrayList values = axis.Values;
        ChartModel chart = axis.GetChart();
        axis.GetAxisLine().SetPoints(crossPosition, (float)plotArea.Y, crossPosition, (float)plotArea.Bottom);
        float labelX = 0f;
        float labelOffset = axis.GetLabelStyle().GetLabelOffset();
        TextAlignment alignment = TextAlignment.Right;
        // LabelPosition 1 sets the label strip left of the plot with its right edge labelOffset
        // away, and 2 sets it right of the plot, left-aligned. With 3 the strip sits beside the
        // crossing line, to its right when mirrored. Any other value leaves labelX at 0, and only
        // 0 stops labels from being drawn below.
        if (axis.LabelPosition == 1)
        {
            labelX = plotArea.X - axis.LabelWidth - labelOffset;
        }
        else if (axis.LabelPosition == 2)
        {
            labelX = plotArea.Right + labelOffset;
            alignment = TextAlignment.Left;
        }
        else if (axis.LabelPosition == 3)
        {
            if (mirrored)
            {
                labelX = crossPosition + labelOffset;
                alignment = TextAlignment.Left;
            }
            else
            {
                labelX = crossPosition - labelOffset - axis.LabelWidth;
            }
        }

        TextStyle3 style = axis.GetLabelStyle();
        ArrayList categoryLabels;
        ArrayList[] labelLevels;
        // A nonzero axis group reads the secondary category labels and levels, so each axis group
        // formats from its own category data.
        if ((int)axis.GetAxisGroup() != 0)
        {
            categoryLabels = chart.GetCategoryData().GetSecondaryLabels();
            labelLevels = chart.GetCategoryData().GetSecondaryLabelLevels();
        }
        else
        {
            categoryLabels = chart.GetCategoryData().GetLabels();
            labelLevels = chart.GetCategoryData().GetLabelLevels();
        }

        // Category formatting is chosen when the style is source-linked or label levels exist, but
        // only if at least one category label exists, because per-index format codes are read from
        // categoryLabels.
        bool useCategoryFormat = false;
        if (style.IsSourceLinked() && categoryLabels.Count > 0)
        {
            useCategoryFormat = true;
        }
        if (labelLevels != null && labelLevels.Length > 0 && categoryLabels.Count > 0)
        {
            useCategoryFormat = true;
        }

        int unitCount;
        int maxValue = (int)axis.GetMaximum();
        int minValue = (int)axis.GetMinimum();
        PairedIndex dateIndex = axis.GetPairedIndex();
        // unitCount is the number of equal slots. Centered or cross-between charts get one extra
        // slot so every value can sit inside a slot. Otherwise it is clamped to 1 so the division
        // below never divides by zero. Example: if CountUnits gives 9, crossing between makes 10
        // slots, and a 300-pixel plot gets slotHeight 30.
        if (chart.GetDateOptions().IsCentered() || chart.IsCrossBetween())
        {
            unitCount = CountUnits(dateIndex, maxValue, minValue, axis.GetChart().GetBaseTimeUnit()) + 1;
        }
        else
        {
            unitCount = CountUnits(dateIndex, maxValue, minValue, axis.GetChart().GetBaseTimeUnit());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)unitCount;
        float tickY;
        // The major tick position starts at the edge holding the minimum (top when reversed,
        // bottom otherwise) and moves toward the other edge.
        if (axis.IsReversed())
        {
            tickY = plotArea.Y;
        }
        else
        {
            tickY = plotArea.Y + plotArea.Height;
        }

        Color color = new Color();
        for (int index = 0; index < values.Count; index++)
        {
            // The label comes from the value's distance from the minimum in slots, while the tick
            // position adds one major step per value. Example: slotHeight 30 and unitOffset 3 give
            // labelShift 90, and a half-slot shift makes it 105, so an unreversed label centre
            // sits 105 above the bottom edge.
            int value = Convert.ToInt32(axis.Values[index]);
            int unitOffset = CountUnits(dateIndex, value, minValue, axis.GetChart().GetBaseTimeUnit());
            float labelShift = (float)(slotHeight * unitOffset);
            float tickStep = (float)(slotHeight * CountUnits(dateIndex,
                NextUnit(axis.GetPairedIndex(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), value, axis.GetChart().GetBaseTimeUnit()),
                value, axis.GetChart().GetBaseTimeUnit()));
            // The half-slot shift puts the label in the middle of its category slot instead of on
            // the slot boundary.
            if (axis.IsBetweenCategories() || chart.IsCrossBetween())
            {
                labelShift += (float)(slotHeight / 2d);
            }

            float labelY;
            if (axis.IsReversed())
            {
                tickY += tickStep;
                labelY = plotArea.Y + labelShift;
            }
            else
            {
                tickY -= tickStep;
                labelY = plotArea.Y + plotArea.Height - labelShift;
            }
            // Converts labelY from the label's centre to the top of its box.
            labelY -= axis.LabelHeight / 2f;

            // Only every GetLabelInterval-th value gets text; an interval of 3 labels indices 0, 3
            // and 6.
            if (axis.LabelPosition != 0 && index % axis.GetLabelInterval() == 0)
            {
                string text;
                color = style.GetColor();
                if (useCategoryFormat)
                {
                    // An index past the end of the category labels gets an empty format code and
                    // is treated as not linked.
                    string format = index < categoryLabels.Count ? ((ListItem)categoryLabels[index]).GetFormatCode() : "";
                    bool linked = index < categoryLabels.Count && ((ListItem)categoryLabels[index]).UsesSourceFormat();
                    text = TextLayoutHelper.FormatValue(axis.Values[index], format, linked);
                    color = TextLayoutHelper.ResolveColor(axis.Values[index], format, color);
                }
                else
                {
                    text = FormatLabel(axis, axis.Values[index]);
                    color = TextLayoutHelper.ResolveColor(axis.Values[index], style.GetFormatCode(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, axis.LabelWidth, axis.LabelHeight);
                DrawText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
            }

            // Ticks follow their own interval and are drawn only inside the plot's vertical range;
            // the loop still runs over values whose ticks fall outside.
            if (index % axis.GetTickMarkInterval() == 0 && tickY >= plotArea.Y && tickY <= plotArea.Y + plotArea.Height)
            {
                DrawPadding(context, axis, mirrored, crossPosition, tickY);
            }
        }

        // The minor-tick pass restarts from the minimum edge and keeps its own running position.
        float minorTickY;
        if (axis.IsReversed())
        {
            minorTickY = plotArea.Y;
        }
        else
        {
            minorTickY = plotArea.Y + plotArea.Height;
        }

        int current = minValue;
        int nextMajor = NextUnit(axis.GetPairedIndex(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), minValue, axis.GetChart().GetBaseTimeUnit());
        // Steps from the minimum by the minor unit while tracking the next major position. A minor
        // step landing exactly on a major position is not drawn, because the major pass already
        // marked it, and nextMajor moves on. The second check keeps nextMajor ahead when a minor
        // step reaches or passes it.
        do
        {
            bool isMinor = true;
            int next = NextUnit(axis.GetPairedIndex(), axis.GetMinorUnitType(), (int)axis.GetMinorUnit(), current, axis.GetChart().GetBaseTimeUnit());
            if (next == nextMajor)
            {
                isMinor = false;
                nextMajor = NextUnit(axis.GetPairedIndex(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), nextMajor, axis.GetChart().GetBaseTimeUnit());
            }
            if (next >= nextMajor)
            {
                nextMajor = NextUnit(axis.GetPairedIndex(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), nextMajor, axis.GetChart().GetBaseTimeUnit());
            }

            float minorStep = (float)(slotHeight * CountUnits(dateIndex, next, current, axis.GetChart().GetBaseTimeUnit()));
            // A zero step means NextUnit made no progress, and the while condition would stay true
            // forever, so the walk stops.
            if (minorStep == 0f)
            {
                break;
            }
            if (axis.IsReversed())
            {
                minorTickY += minorStep;
            }
            else
            {
                minorTickY -= minorStep;
            }

            if (isMinor && minorTickY >= plotArea.Y && minorTickY <= plotArea.Y + plotArea.Height)
            {
                LayoutHeaders(context, axis, mirrored, crossPosition, minorTickY, plotArea);
            }
            current = next;
        }
        while (minorTickY >= plotArea.Y && minorTickY <= plotArea.Y + plotArea.Height);
    }

    /// <summary>
    /// Draws a horizontal axis at y = crossPosition, placing each value linearly between minimum
    /// and maximum, and takes its source format from the given series.
    /// </summary>
    internal static void LayoutRuns(RenderContext3 context, AxisScale2 axis, bool mirrored, float crossPosition, Rectangle plotArea, ChartSeries2 series)
    {
        // An empty plot area returns before the axis line or unit label is touched.
        if (MathHelper3.IsEmpty(plotArea))
        {
            return;
        }

        axis.GetAxisLine().SetPoints((float)plotArea.X, crossPosition, (float)plotArea.Right, crossPosition);
        Cell4 unitLabel = axis.GetDisplayUnitLabel();
        float labelY = 0f;
        float labelOffset = axis.GetLabelStyle().GetLabelOffset();
        // Labels go below the plot for 1 with the display-unit label under them, and above for 2
        // with the unit label over them. For 3 they go beside the crossing line, above it when
        // mirrored. Only the unit label's Y is set here; its X is aligned to the plot's right edge
        // below.
        if (axis.LabelPosition == 1)
        {
            labelY = plotArea.Bottom + labelOffset;
            unitLabel.GetLayout().Bounds.Y = (int)(labelY + axis.LabelHeight);
        }
        else if (axis.LabelPosition == 2)
        {
            labelY = plotArea.Y - labelOffset - axis.LabelHeight;
            unitLabel.GetLayout().Bounds.Y = (int)labelY - unitLabel.GetLayout().Bounds.Height;
        }
        else if (axis.LabelPosition == 3)
        {
            if (mirrored)
            {
                labelY = crossPosition - labelOffset - axis.LabelHeight;
                unitLabel.GetLayout().Bounds.Y = (int)labelY - unitLabel.GetLayout().Bounds.Height;
            }
            else
            {
                labelY = crossPosition + labelOffset;
                unitLabel.GetLayout().Bounds.Y = (int)(labelY + axis.LabelHeight);
            }
        }

        unitLabel.GetLayout().Bounds.X = plotArea.Right - unitLabel.GetLayout().Bounds.Width;
        TextStyle3 style = axis.GetLabelStyle();
        // The first data point of the series supplies the source format. With no point the format
        // is empty and useSourceFormat stays false.
        DataPoint firstPoint = series.GetDataPoints().GetAt(0);
        string sourceFormat = firstPoint != null ? firstPoint.GetFormatCode() : "";
        bool sourceLinked = firstPoint != null && firstPoint.UsesSourceFormat();
        bool useSourceFormat = false;
        if (style.IsSourceLinked() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        ArrayList values = axis.Values;
        // On a log axis, maximum, minimum and major unit go through ToScale so one linear
        // interpolation serves both cases. The values are used as already scaled and go through
        // FromScale only for display.
        double maximum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToScale(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToScale(axis.GetMajorUnit()) : axis.GetMajorUnit();

        // A reversed axis walks the values from last to first and mirrors each position so the
        // minimum lands at the right edge.
        if (axis.IsReversed())
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = (double)values[index];
                double displayValue = axis.IsLogarithmic() ? axis.FromScale(value) : value;
                // Skips a value whose gap to a neighbour, as measured by MathHelper3.Difference,
                // is not the major unit. Indices 2 and up compare with the previous value, while 0
                // and 1 compare with the following one. A single value is never skipped.
                if (index - 1 > 0)
                {
                    if (MathHelper3.Difference(Math.Abs(MathHelper3.Difference(value, (double)values[index - 1])), majorUnit) != 0d)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count
                    && MathHelper3.Difference(Math.Abs(MathHelper3.Difference(value, (double)values[index + 1])), majorUnit) != 0d)
                {
                    continue;
                }

                // Example: X 50, width 400, minimum 0, maximum 100 and value 25 give 50 +
                // 75/100·400 = 350 here, against 150 on the unreversed path.
                float labelX = (float)(plotArea.X + (maximum - value) / (maximum - minimum) * plotArea.Width);
                if (axis.LabelPosition != 0)
                {
                    string text;
                    Color color = style.GetColor();
                    // Non-log values are multiplied by 10 to the display unit's exponent, so 2.5
                    // with exponent 3 shows 2500; log values are shown unscaled.
                    double shownValue = axis.IsLogarithmic()
                        ? displayValue
                        : displayValue * Math.Pow(10d, (double)(int)axis.GetDisplayUnitLabel().GetUnitExponent());
                    if (useSourceFormat)
                    {
                        text = TextLayoutHelper.FormatValue((object)shownValue, sourceFormat, sourceLinked);
                        color = TextLayoutHelper.ResolveColor((object)shownValue, sourceFormat, color);
                    }
                    else
                    {
                        text = FormatLabel(axis, (object)shownValue);
                        color = TextLayoutHelper.ResolveColor((object)shownValue, style.GetFormatCode(), color);
                    }
                    // Centres the label box horizontally on the value's position.
                    RectangleF labelBounds = new RectangleF(labelX - axis.LabelWidth / 2f, labelY, axis.LabelWidth, axis.LabelHeight);
                    DrawText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // Each kept value gets a separator even when LabelPosition 0 hides its text.
                DrawSeparator(context, axis, mirrored, labelX, crossPosition, plotArea);
            }
        }
        else
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = (double)values[index];
                double displayValue = axis.IsLogarithmic() ? axis.FromScale(value) : value;
                if (index - 1 > 0)
                {
                    if (MathHelper3.Difference(Math.Abs(MathHelper3.Difference(value, (double)values[index - 1])), majorUnit) != 0d)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count
                    && MathHelper3.Difference(Math.Abs(MathHelper3.Difference(value, (double)values[index + 1])), majorUnit) != 0d)
                {
                    continue;
                }

                float labelX = (float)(plotArea.X + (value - minimum) / (maximum - minimum) * plotArea.Width);
                if (axis.LabelPosition != 0)
                {
                    string text;
                    Color color = style.GetColor();
                    double shownValue = axis.IsLogarithmic()
                        ? displayValue
                        : displayValue * Math.Pow(10d, (double)(int)axis.GetDisplayUnitLabel().GetUnitExponent());
                    if (useSourceFormat)
                    {
                        text = TextLayoutHelper.FormatValue((object)shownValue, sourceFormat, sourceLinked);
                        color = TextLayoutHelper.ResolveColor((object)shownValue, sourceFormat, color);
                    }
                    else
                    {
                        text = FormatLabel(axis, (object)shownValue);
                        color = TextLayoutHelper.ResolveColor((object)shownValue, style.GetFormatCode(), color);
                    }
                    RectangleF labelBounds = new RectangleF(labelX - axis.LabelWidth / 2f, labelY, axis.LabelWidth, axis.LabelHeight);
                    DrawText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
                }
                DrawSeparator(context, axis, mirrored, labelX, crossPosition, plotArea);
            }
        }

        // The label row spans the full plot width after the per-value pass, and the unit label is
        // drawn last with the bounds set above.
        DrawLabelRow(context, axis, mirrored, crossPosition, (float)plotArea.X, (float)plotArea.Right, plotArea);
        unitLabel.Draw();
    }
}
