/*
 * Draws a horizontal value axis for a chart: the axis line across the plot area at axisY, a text
 * label and header for each tick that sits one major unit from a neighbour, then the tick marks
 * and last the display-unit label. DrawValueAxisLabels places the label row and unit label from
 * LabelPosition and flipSide. It maps each tick value to an x position between the scale's minimum
 * and maximum, walking the ticks backwards when the scale is reversed. Label text uses either the
 * scale's own format or, when the text style is linked to source, the first data point's format.
 * DrawTickMarks then steps across the same span in tick-unit increments.
 */
using System;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    internal static void DrawValueAxisLabels(RenderContext2 context, AxisScale scale, bool flipSide, float axisY, Rectangle plotArea, ChartSeries3 series)
    {
        // An empty plot area ends the call before anything is drawn, including the unit label.
        if (MathHelper.IsEmptyRect(plotArea))
        {
            return;
        }

        ChartType_Chart chartType = series.GetChartType();
        TextStyle2 textStyle = scale.GetTextStyle();
        // Only the first point supplies the source number format; with no point the format stays
        // null and source formatting is off.
        DataPoint3 firstPoint = series.GetPoints().GetItem(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool useSourceFormat = firstPoint != null && firstPoint.UsesSourceFormat();
        bool formatFromSource = false;
        // Source formatting is used only when the style asks for it and a point exists to supply
        // the format.
        if (textStyle.IsLinkedToSource() && firstPoint != null)
        {
            formatFromSource = true;
        }

        // The axis line is drawn before labels and ticks so they are painted over it.
        scale.GetAxisLine().DrawLine((float)plotArea.X, axisY, (float)plotArea.Right, axisY);
        BulletShape unitLabel = scale.GetDisplayUnitLabel();
        float labelTop = 0f;
        // The gap is twice the value ScaleByPointFour derives from the axis font size; it offsets
        // the label row and is taken off each label's height.
        float labelGap = 2f * ScaleByPointFour(scale.GetTextStyle().GetFont().Size);
        float halfWidth = scale.LabelWidth / 2f;

        // Any LabelPosition other than 1, 2 or 3 leaves labelTop at 0 and the unit label's Y
        // unchanged.
        switch (scale.LabelPosition)
        {
            case 1:
                labelTop = plotArea.Bottom;
                labelTop += labelGap;
                // The unit label goes just below the row of tick labels.
                unitLabel.GetFrame().Bounds.Y = (int)(labelTop + scale.LabelHeight);
                break;
            case 2:
                labelTop = plotArea.Y - scale.LabelHeight;
                // The label row sits above the plot area and the unit label is stacked above that
                // row.
                unitLabel.GetFrame().Bounds.Y = (int)labelTop - unitLabel.GetFrame().GetHeight();
                break;
            case 3:
                // In case 3 the labels follow the axis line itself: above it when flipSide is set,
                // below it with the gap otherwise.
                if (flipSide)
                {
                    labelTop = axisY - scale.LabelHeight;
                    unitLabel.GetFrame().Bounds.Y = (int)labelTop - unitLabel.GetFrame().GetHeight();
                }
                else
                {
                    labelTop = axisY;
                    labelTop += labelGap;
                    unitLabel.GetFrame().Bounds.Y = (int)(labelTop + scale.LabelHeight);
                }
                break;
        }

        // The unit label is always right-aligned to the plot area, whatever the label position.
        unitLabel.GetFrame().Bounds.X = plotArea.Right - unitLabel.GetFrame().Bounds.Width;

        if (scale.IsReversed())
        {
            // A reversed scale walks the ticks from last to first; the body matches the forward
            // loop except for the x mapping.
            for (int index = scale.TickValues.Count - 1; index >= 0; index--)
            {
                double value = (double)scale.TickValues[index];
                bool showLabel;
                // From index 2 on, a tick is checked against the one before; indices 0 and 1 are
                // checked against the next tick, and a tick with no next one is always shown.
                if (index - 1 > 0)
                {
                    double previous = (double)scale.TickValues[index - 1];
                    int decimals = MathHelper.GetDecimalPlaces(new double[] { value, previous });
                    // The difference is compared with the major unit rounded to the decimal places
                    // reported for the pair, so a tick not one major unit from its neighbour gets
                    // neither label nor header.
                    showLabel = Math.Abs(MathHelper.Subtract(value, previous)) == Math.Round(scale.GetMajorUnit(), decimals);
                }
                else if (index + 1 >= scale.TickValues.Count)
                {
                    showLabel = true;
                }
                else
                {
                    double next = (double)scale.TickValues[index + 1];
                    int decimals = MathHelper.GetDecimalPlaces(new double[] { value, next });
                    showLabel = Math.Abs(MathHelper.Subtract(value, next)) == Math.Round(scale.GetMajorUnit(), decimals);
                }

                if (!showLabel)
                {
                    continue;
                }

                // Reversed mapping: with minimum 0, maximum 100, plot X 50 and width 400, value 25
                // lands at 50 + 75/100*400 = 350.
                float labelX = (float)(plotArea.X + (scale.GetMaximum() - value) / (scale.GetMaximum() - scale.GetMinimum()) * plotArea.Width);
                // LabelPosition 0 skips the text, but the header is still arranged below.
                if (scale.LabelPosition != 0)
                {
                    if (ChartLayoutHelper2.IsPercentStacked(chartType))
                    {
                        // The value is changed only after labelX is computed, so scaling affects
                        // the text and not the position.
                        value /= 100d;
                        // This format is kept for later ticks too, and is read only on the
                        // source-format path.
                        numberFormat = TextLineFormatCollection.b("̲ဴ", 0);
                    }

                    string text = "";
                    Color textColor = textStyle.GetColor();
                    // The display-unit exponent, truncated to an int, scales the value before
                    // formatting.
                    value *= Math.Pow(10d, (double)(int)scale.GetDisplayUnitLabel().GetExponent());
                    if (!formatFromSource)
                    {
                        text = FormatTickValue(scale, (object)value);
                        // The colour rule comes from the same format source as the text, so text
                        // and colour stay consistent.
                        textColor = TextFormatter.ApplyNumberColor((object)value, textStyle.GetNumberFormat(), textColor);
                    }
                    else
                    {
                        text = TextFormatter.FormatNumber((object)value, numberFormat, useSourceFormat);
                        textColor = TextFormatter.ApplyNumberColor((object)value, numberFormat, textColor);
                    }

                    // Labels are centred on the tick: the box starts half a label width left of
                    // labelX.
                    RectangleF labelBounds = new RectangleF(labelX - halfWidth, labelTop, scale.LabelWidth, scale.LabelHeight - labelGap);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, textStyle.GetRotation(), textStyle.GetFont(), textColor, Alignment.Center, Alignment.Center);
                }

                ArrangeHeader(context, scale, flipSide, labelX, axisY, plotArea);
            }
        }
        else
        {
            for (int index = 0; index < scale.TickValues.Count; index++)
            {
                double value = (double)scale.TickValues[index];
                bool showLabel;
                if (index - 1 > 0)
                {
                    double previous = (double)scale.TickValues[index - 1];
                    int decimals = MathHelper.GetDecimalPlaces(new double[] { value, previous });
                    showLabel = Math.Abs(MathHelper.Subtract(value, previous)) == Math.Round(scale.GetMajorUnit(), decimals);
                }
                else if (index + 1 >= scale.TickValues.Count)
                {
                    showLabel = true;
                }
                else
                {
                    double next = (double)scale.TickValues[index + 1];
                    int decimals = MathHelper.GetDecimalPlaces(new double[] { value, next });
                    showLabel = Math.Abs(MathHelper.Subtract(value, next)) == Math.Round(scale.GetMajorUnit(), decimals);
                }

                if (!showLabel)
                {
                    continue;
                }

                // Forward mapping: with minimum 0, maximum 100, plot X 50 and width 400, value 25
                // lands at 50 + 25/100*400 = 150.
                float labelX = (float)(plotArea.X + (value - scale.GetMinimum()) / (scale.GetMaximum() - scale.GetMinimum()) * plotArea.Width);
                if (scale.LabelPosition != 0)
                {
                    if (ChartLayoutHelper2.IsPercentStacked(chartType))
                    {
                        value /= 100d;
                        numberFormat = TextLineFormatCollection.b("̲ဴ", 0);
                    }

                    string text = "";
                    Color textColor = textStyle.GetColor();
                    value *= Math.Pow(10d, (double)(int)scale.GetDisplayUnitLabel().GetExponent());
                    if (!formatFromSource)
                    {
                        text = FormatTickValue(scale, (object)value);
                        textColor = TextFormatter.ApplyNumberColor((object)value, textStyle.GetNumberFormat(), textColor);
                    }
                    else
                    {
                        text = TextFormatter.FormatNumber((object)value, numberFormat, useSourceFormat);
                        textColor = TextFormatter.ApplyNumberColor((object)value, numberFormat, textColor);
                    }

                    RectangleF labelBounds = new RectangleF(labelX - halfWidth, labelTop, scale.LabelWidth, scale.LabelHeight - labelGap);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, textStyle.GetRotation(), textStyle.GetFont(), textColor, Alignment.Center, Alignment.Center);
                }

                ArrangeHeader(context, scale, flipSide, labelX, axisY, plotArea);
            }
        }

        // Tick marks and the unit label are drawn after all labels, with the unit label last.
        DrawTickMarks(context, scale, flipSide, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
        unitLabel.Render();
    }

    private static void DrawTickMarks(RenderContext2 context, AxisScale scale, bool flipSide, float axisY, float start, float end, Rectangle plotArea)
    {
        // With no tick-mark mode nothing is drawn.
        if (scale.GetTickMarkMode() == LayoutMode.None)
        {
            return;
        }

        // The visibility of the scale returned by ResolveTextBody swaps which side the Inside and
        // Outside marks are drawn on.
        AxisScale textBody = ResolveTextBody(scale);
        bool drawAbove = false;
        bool drawBelow = false;
        LayoutMode mode = scale.GetTickMarkMode();
        // Cross draws both sides. Inside draws above, or below when flipped, and a visible text
        // body swaps that. Outside mirrors Inside.
        switch (mode)
        {
            case LayoutMode.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case LayoutMode.Inside:
                drawAbove = true;
                if (flipSide)
                {
                    drawAbove = false;
                    drawBelow = true;
                }
                if (textBody.IsVisible())
                {
                    if (!flipSide)
                    {
                        drawAbove = false;
                        drawBelow = true;
                    }
                    else
                    {
                        drawAbove = true;
                        drawBelow = false;
                    }
                }
                break;
            case LayoutMode.Outside:
                drawBelow = true;
                if (flipSide)
                {
                    drawBelow = false;
                    drawAbove = true;
                }
                if (textBody.IsVisible())
                {
                    if (flipSide)
                    {
                        drawAbove = false;
                        drawBelow = true;
                    }
                    else
                    {
                        drawAbove = true;
                        drawBelow = false;
                    }
                }
                break;
        }

        // One tick unit as a pixel step: tick unit 10 over a 0 to 50 range across 500 pixels gives
        // 100, so ticks fall at start, start+100, up to end.
        float step = (float)(scale.GetTickUnit() / (scale.GetMaximum() - scale.GetMinimum()) * (end - start));
        float first;
        if (!scale.IsReversed())
        {
            first = start;
        }
        else
        {
            // A reversed scale starts at the right end and steps left.
            first = end;
            step = -step;
        }

        float position = first;
        float tickLength = ScaleByPointTwoEight(scale.GetTextStyle().GetFont().Size);
        // The body runs at least once, so the first position always gets a mark.
        do
        {
            if (drawAbove)
            {
                scale.GetAxisLine().DrawLine(position, axisY, position, axisY - tickLength);
            }
            if (drawBelow)
            {
                scale.GetAxisLine().DrawLine(position, axisY, position, axisY + tickLength);
            }
            position += step;
        }
        while (step != 0 && start <= position && position <= end);
    }
}
