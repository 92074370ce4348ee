/*
 * Draws a vertical value axis: its line, its tick labels, its major tick marks and then its minor
 * tick marks, and finally records the axis label box with the axis label container. RenderLabels
 * places the label column from the label position and the mirrored flag, then walks the tick
 * values and maps each one to a Y coordinate inside the plot area. Each accepted tick gets a label
 * unless the label position is 0, and always gets a major mark. The minor marks come last from the
 * six-argument DrawLabelLeader, which steps from one edge of the plot area toward the other.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Draws the axis line, the tick marks and the tick labels of a value axis.
    /// </summary>
    internal static void RenderLabels(RenderContext2 context, ValueAxis axis, bool mirrored, float axisX, Rectangle plotArea, ChartSeries2 series)
    {
        // An empty plot area draws nothing and leaves the label box out of the label container.
        if (MathUtil.IsEmpty(plotArea))
        {
            return;
        }

        ChartType_Chart chartType = series.GetChartType();
        TextFormat textFormat = axis.GetTextFormat();
        // The first data point supplies the source number format; when it is null, no format is
        // read, the link flag is false and source formatting is never used.
        DataPoint2 firstPoint = series.GetDataPoints().GetItem(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool formatLinked = firstPoint != null && firstPoint.IsFormatLinked();
        bool useSourceFormat = false;
        if (textFormat.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // The axis line spans the full plot height at axisX, drawn before any label or tick.
        LineDrawer.DrawLine(context, axisX, plotArea.Y, axisX, plotArea.Bottom, axis.GetLineFormat());

        LabelBox labelBox = axis.GetLabelBox();
        Alignment horizontalAlignment = Alignment.Right;
        float labelX = 0f;
        float padding = 2f * ScaleTo40Percent(textFormat.GetFont().Size);
        float halfHeight = axis.LabelHeight / 2f;

        // Position 1 puts right-aligned labels left of the plot area, 2 puts left-aligned labels
        // right of it, and 3 puts them beside the axis line, on its right when mirrored and on its
        // left otherwise; any other value leaves labelX at 0.
        if (axis.LabelPosition == 1)
        {
            labelX = plotArea.X - axis.LabelWidth;
            labelBox.GetFrame().Bounds.X = (int)labelX - labelBox.GetFrame().Bounds.Width;
        }
        else if (axis.LabelPosition == 2)
        {
            horizontalAlignment = Alignment.Left;
            labelX = plotArea.Right;
            labelX += padding;
            labelBox.GetFrame().Bounds.X = (int)(labelX + axis.LabelWidth);
        }
        else if (axis.LabelPosition == 3)
        {
            if (mirrored)
            {
                horizontalAlignment = Alignment.Left;
                labelX = axisX;
                labelX += padding;
                labelBox.GetFrame().Bounds.X = (int)(labelX + axis.LabelWidth);
            }
            else
            {
                labelX = axisX - axis.LabelWidth;
                labelBox.GetFrame().Bounds.X = (int)labelX - labelBox.GetFrame().Bounds.Width;
            }
        }

        // scaleMax and scaleMin are read before UpdateScale runs; the non-reversed loop uses these
        // values, while the reversed loop asks the axis for its minimum and maximum after the
        // update.
        labelBox.GetFrame().Bounds.Y = plotArea.Y;
        ArrayList tickValues = axis.TickValues;
        double scaleMax = axis.GetScaleMaximum();
        double scaleMin = axis.GetScaleMinimum();
        double tickSpacing = axis.GetTickSpacing();
        axis.UpdateScale();

        // Both branches draw the same set of ticks; the reversed one walks the list upward and
        // puts the minimum at the top, the other walks it downward and puts the maximum at the
        // top.
        if (axis.IsReversed())
        {
            for (int index = 0; index < tickValues.Count; index++)
            {
                double tick = (double)tickValues[index];
                double value = axis.IsLogScale() ? MathUtil.FromLogScale(tick) : tick;

                // Indexes 0 and 1 are checked against the next tick, later ones against the
                // previous tick; a tick whose gap is not exactly tickSpacing gets neither a label
                // nor a major mark. With ticks 0, 10, 20, 25 and spacing 10, the tick 25 is
                // skipped.
                if (index - 1 <= 0)
                {
                    if (index + 1 < tickValues.Count
                        && Math.Abs(MathUtil.Difference(tick, (double)tickValues[index + 1])) != tickSpacing)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathUtil.Difference(tick, (double)tickValues[index - 1])) != tickSpacing)
                {
                    continue;
                }

                // Y grows with the tick value here: with minimum 0, maximum 100, plot Y 10 and
                // height 200, tick 25 lands at 10 + 0.25 * 200 = 60.
                float tickY = (float)(plotArea.Y + (tick - axis.GetMinimum()) / (axis.GetMaximum() - axis.GetMinimum()) * plotArea.Height);

                if (axis.LabelPosition != 0)
                {
                    if (ListHelper.IsPercentStacked(chartType))
                    {
                        // Percent-stacked values are divided by 100, and the source number format
                        // is cleared for this tick and every later one.
                        value /= 100d;
                        numberFormat = "";
                    }

                    if (!axis.IsLogScale())
                    {
                        // The display unit is cast to an integer power of ten; a cast result of 3
                        // turns the value 5 into 5000. Log-scale values are not rescaled.
                        value = value * Math.Pow(10d, (int)axis.GetLabelBox().GetDisplayUnit());
                    }

                    Color labelColor = textFormat.GetColor();
                    string labelText;
                    // Source formatting uses the first data point's format and link flag;
                    // otherwise the axis formats the label, and the colour is derived from the
                    // axis's own number format.
                    if (useSourceFormat)
                    {
                        labelText = TextFormatter2.FormatValue((object)value, numberFormat, formatLinked);
                        labelColor = TextFormatter2.GetValueColor((object)value, numberFormat, labelColor);
                    }
                    else
                    {
                        labelText = FormatTickLabel(axis, (object)value);
                        labelColor = TextFormatter2.GetValueColor((object)value, textFormat.GetNumberFormat(), labelColor);
                    }

                    // The label box is centred vertically on the tick and narrowed by the padding
                    // so text keeps clear of the axis side.
                    RectangleF labelRect = new RectangleF(labelX, tickY - halfHeight, axis.LabelWidth - padding, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelRect), labelText, textFormat.GetRotation(), textFormat.GetFont(), labelColor, horizontalAlignment, Alignment.Center);
                }

                DrawLabelLeader(context, axis, mirrored, axisX, tickY);
            }
        }
        else
        {
            for (int index = tickValues.Count - 1; index >= 0; index--)
            {
                double tick = (double)tickValues[index];
                double value = axis.IsLogScale() ? MathUtil.FromLogScale(tick) : tick;

                if (index - 1 <= 0)
                {
                    if (index + 1 < tickValues.Count
                        && Math.Abs(MathUtil.Difference(tick, (double)tickValues[index + 1])) != tickSpacing)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(MathUtil.Difference(tick, (double)tickValues[index - 1])) != tickSpacing)
                {
                    continue;
                }

                // Y shrinks with the tick value here: with scale 0 to 100, plot Y 10 and height
                // 200, tick 25 lands at 10 + 0.75 * 200 = 160.
                float tickY = (float)(plotArea.Y + (scaleMax - tick) / (scaleMax - scaleMin) * plotArea.Height);

                if (axis.LabelPosition != 0)
                {
                    if (ListHelper.IsPercentStacked(chartType))
                    {
                        value /= 100d;
                        numberFormat = "";
                    }

                    if (!axis.IsLogScale())
                    {
                        value = value * Math.Pow(10d, (int)axis.GetLabelBox().GetDisplayUnit());
                    }

                    Color labelColor = textFormat.GetColor();
                    string labelText;
                    if (useSourceFormat)
                    {
                        labelText = TextFormatter2.FormatValue((object)value, numberFormat, formatLinked);
                        labelColor = TextFormatter2.GetValueColor((object)value, numberFormat, labelColor);
                    }
                    else
                    {
                        labelText = FormatTickLabel(axis, (object)value);
                        labelColor = TextFormatter2.GetValueColor((object)value, textFormat.GetNumberFormat(), labelColor);
                    }

                    RectangleF labelRect = new RectangleF(labelX, tickY - halfHeight, axis.LabelWidth - padding, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelRect), labelText, textFormat.GetRotation(), textFormat.GetFont(), labelColor, horizontalAlignment, Alignment.Center);
                }

                DrawLabelLeader(context, axis, mirrored, axisX, tickY);
            }
        }

        // Minor marks are drawn once after all labels and major marks, across the whole plot
        // height.
        DrawLabelLeader(context, axis, mirrored, axisX, plotArea.Y, plotArea.Bottom);
        // The frame takes the plot area's size before it is handed to the label container.
        labelBox.GetFrame().SetWidth(plotArea.Width);
        labelBox.GetFrame().SetHeight(plotArea.Height);
        ChartRenderer.AddBox(axis.GetLabelContainer(), labelBox);
    }

    /// <summary>
    /// Draws the major tick mark at the given position of the axis.
    /// </summary>
    private static void DrawLabelLeader(RenderContext2 context, ValueAxis axis, bool mirrored, float x, float y)
    {
        // Whether the axis returned by SelectSubject is visible swaps which side the inside and
        // outside marks go to.
        ValueAxis crossAxis = SelectSubject(axis);
        bool drawRight = false;
        bool drawLeft = false;

        switch (axis.GetMajorTickMode())
        {
            // Cross draws on both sides; Inside without a visible cross axis draws right unless
            // mirrored, and a visible cross axis swaps the sides; Outside is the opposite of
            // Inside in both cases; None draws nothing.
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;

            case LayoutMode.Inside:
                drawRight = !mirrored;
                drawLeft = mirrored;
                if (crossAxis.IsVisible())
                {
                    drawRight = mirrored;
                    drawLeft = !mirrored;
                }
                break;

            case LayoutMode.None:
                break;

            case LayoutMode.Outside:
                drawLeft = !mirrored;
                drawRight = mirrored;
                if (crossAxis.IsVisible())
                {
                    drawRight = !mirrored;
                    drawLeft = mirrored;
                }
                break;
        }

        // Major marks are sized from the axis font, so larger label text gives longer marks.
        float length = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);

        if (drawRight)
        {
            LineDrawer.DrawLine(context, x, y, x + length, y, axis.GetLineFormat());
        }

        if (drawLeft)
        {
            LineDrawer.DrawLine(context, x - length, y, x, y, axis.GetLineFormat());
        }
    }

    /// <summary>
    /// Draws the minor tick marks of the axis between the top and the bottom of the plot area.
    /// </summary>
    private static void DrawLabelLeader(RenderContext2 context, ValueAxis axis, bool mirrored, float x, float top, float bottom)
    {
        // With no minor mode the method returns before computing the step, so nothing is drawn.
        if (axis.GetMinorTickMode() == LayoutMode.None)
        {
            return;
        }

        ValueAxis crossAxis = SelectSubject(axis);
        bool drawRight = false;
        bool drawLeft = false;

        switch (axis.GetMinorTickMode())
        {
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;

            case LayoutMode.Inside:
                drawRight = !mirrored;
                drawLeft = mirrored;
                if (crossAxis.IsVisible())
                {
                    drawRight = mirrored;
                    drawLeft = !mirrored;
                }
                break;

            case LayoutMode.None:
                break;

            case LayoutMode.Outside:
                drawLeft = !mirrored;
                drawRight = mirrored;
                if (crossAxis.IsVisible())
                {
                    drawRight = !mirrored;
                    drawLeft = mirrored;
                }
                break;
        }

        // The step is the minor unit mapped to pixels: minor unit 5 over a range of 100 and a
        // height of 200 gives 10 pixels between marks.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
        float start;
        // Reversed axes start at the top and move down; others start at the bottom and move up by
        // negating the step.
        if (axis.IsReversed())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float position = start;
        // Minor marks are sized from the axis font by a separate scaling method, independent of
        // the major mark length.
        float length = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);

        // The do-while always draws a mark at the start position, even when the step is zero.
        do
        {
            if (drawRight)
            {
                LineDrawer.DrawLine(context, x, position, x + length, position, axis.GetLineFormat());
            }

            if (drawLeft)
            {
                LineDrawer.DrawLine(context, x - length, position, x, position, axis.GetLineFormat());
            }

            // The loop ends when the step is zero or the next position leaves the range from top
            // to bottom.
            position += step;
        }
        while (step != 0f && top <= position && position <= bottom);
    }
}
