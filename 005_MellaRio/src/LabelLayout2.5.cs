/*
 * Draws a horizontal value axis: the axis line, one label and tick per qualifying tick value, and
 * then the major tick marks. DrawLabels picks the label row from the axis's LabelPosition, maps
 * each tick value to an x position (mirrored when the axis is reversed), formats and draws its
 * text, and calls DrawTickMarks for that tick. It then calls DrawLabelLine for the evenly spaced
 * major ticks and commits the label editor. DrawLabelLine chooses whether ticks point up, down or
 * both from the tick style, the opposite flag and the owner axis's IsFlipped.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
    #region Methods
    internal static void DrawLabels(RenderContext2 context, AxisScale axis, bool isOpposite, float axisY, Rectangle plotBounds, DataSeries series)
    {
        // Nothing is drawn, and the label editor is not committed, when the plot area is empty.
        if (ShapeGeometry2.IsEmptyRect(plotBounds))
            return;

        TokenKind valueKind = series.ValueKind();
        ChartModel chart = axis.GetChart();
        LabelStyle labelStyle = axis.GetLabelStyle();
        // The first point supplies the number format and 1904 date setting for every label; with
        // no first point the format is empty and source formatting stays off.
        DataPoint2 firstPoint = series.Points().GetAt(0);
        string numberFormat = firstPoint != null ? firstPoint.NumberFormat() : "";
        bool isDate1904 = firstPoint != null && firstPoint.IsDate1904();
        bool useSourceFormat = false;
        if (labelStyle.IsLinkedToSource() && firstPoint != null)
            useSourceFormat = true;

        axis.GetLineRenderer().DrawLine((float)plotBounds.X, axisY, (float)plotBounds.Right, axisY);
        CellEditor labelEditor = axis.GetLabelEditor();
        float labelTop = 0f;
        // Padding is twice LabelPadding(); it offsets labels from the plot or axis and is also
        // subtracted from each label box's height.
        float padding = 2 * axis.LabelPadding();
        float halfWidth = axis.LabelWidth / 2f;

        // Position 1 puts labels below the plot, 2 above it and 3 beside the axis line itself, on
        // its upper side when opposite. Position 0 leaves labelTop at 0, but no labels are drawn
        // for it below.
        if (axis.LabelPosition == 1)
        {
            labelTop = plotBounds.Bottom;
            labelTop += padding;
            labelEditor.Host().Bounds.Y = (int)(labelTop + axis.LabelHeight);
        }
        else if (axis.LabelPosition == 2)
        {
            labelTop = plotBounds.Y - axis.LabelHeight;
            labelEditor.Host().Bounds.Y = (int)labelTop - labelEditor.Host().Margin();
        }
        else if (axis.LabelPosition == 3)
        {
            if (isOpposite)
            {
                labelTop = axisY - axis.LabelHeight;
                labelEditor.Host().Bounds.Y = (int)labelTop - labelEditor.Host().Margin();
            }
            else
            {
                labelTop = axisY;
                labelTop += padding;
                labelEditor.Host().Bounds.Y = (int)(labelTop + axis.LabelHeight);
            }
        }
        // Right-aligns the editor host inside the plot area.
        labelEditor.Host().Bounds.X = plotBounds.Right - labelEditor.Host().Bounds.Width;

        if (axis.IsReversed())
        {
            for (int index = axis.TickValues.Count - 1; index >= 0; index--)
            {
                double value = (double)axis.TickValues[index];
                // A tick at index 2 or later is compared with the tick before it, and ticks 0 and
                // 1 with the tick after. A tick whose gap differs from the major unit, both
                // rounded to the digit count of the two values, is skipped entirely, with no label
                // and no tick mark. For example, with a major unit of 0.5, ticks 1.0 and 1.5 pass,
                // while ticks 1.0 and 1.3 skip the later one.
                if (index - 1 > 0)
                {
                    double previous = (double)axis.TickValues[index - 1];
                    int digits = ShapeGeometry2.SumDigitCounts(new double[] { value, previous });
                    if (Math.Abs(ShapeGeometry2.SubtractRounded(value, previous)) != ShapeGeometry2.RoundToPrecision(axis.MajorUnit(), digits))
                        continue;
                }
                else if (index + 1 < axis.TickValues.Count)
                {
                    double next = (double)axis.TickValues[index + 1];
                    int digits = ShapeGeometry2.SumDigitCounts(new double[] { value, next });
                    if (Math.Abs(ShapeGeometry2.SubtractRounded(value, next)) != ShapeGeometry2.RoundToPrecision(axis.MajorUnit(), digits))
                        continue;
                }

                // Reversed mapping puts Maximum at the left edge. With X=50, width 200, min 0 and
                // max 10, value 10 maps to 50 and value 2.5 to 200.
                float labelX = (float)(plotBounds.X + (axis.Maximum() - value) / (axis.Maximum() - axis.Minimum()) * plotBounds.Width);
                if (axis.LabelPosition != 0)
                {
                    if (AxisLabelLayout.IsIdentifierStart(valueKind))
                    {
                        // numberFormat is declared outside the loop, so once cleared here it stays
                        // empty for every later tick.
                        value /= 100d;
                        numberFormat = "";
                    }
                    string labelText;
                    Color labelColor = labelStyle.TextColor();
                    // Scales the value by ten to the power of the integer that the label editor's
                    // Owner() returns.
                    value *= Math.Pow(10d, (double)(int)axis.GetLabelEditor().Owner());
                    if (useSourceFormat)
                    {
                        labelText = CellRenderer3.FormatValue(chart.GetFormatContext(), (object)value, numberFormat, isDate1904);
                        labelColor = CellRenderer3.ResolveColor((object)value, numberFormat, labelColor);
                    }
                    else
                    {
                        labelText = FormatCellValue(axis, (object)value);
                        labelColor = CellRenderer3.ResolveColor((object)value, labelStyle.NumberFormat(), labelColor);
                    }
                    // The box is LabelWidth wide and centred on the tick's x, so text drawn
                    // centred sits under the tick.
                    RectangleF labelBounds = new RectangleF(labelX - halfWidth, labelTop, axis.LabelWidth, axis.LabelHeight - padding);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, labelStyle.RotationAngle(), labelStyle.GetFont(), labelColor, TextAlignment.Center, TextAlignment.Center);
                }
                // Runs for every tick that passed the spacing check, even when LabelPosition is 0
                // and no text is drawn.
                DrawTickMarks(context, axis, isOpposite, labelX, axisY, plotBounds);
            }
        }
        else
        {
            for (int index = 0; index < axis.TickValues.Count; index++)
            {
                double value = (double)axis.TickValues[index];
                if (index - 1 > 0)
                {
                    double previous = (double)axis.TickValues[index - 1];
                    int digits = ShapeGeometry2.SumDigitCounts(new double[] { value, previous });
                    if (Math.Abs(ShapeGeometry2.SubtractRounded(value, previous)) != ShapeGeometry2.RoundToPrecision(axis.MajorUnit(), digits))
                        continue;
                }
                else if (index + 1 < axis.TickValues.Count)
                {
                    double next = (double)axis.TickValues[index + 1];
                    int digits = ShapeGeometry2.SumDigitCounts(new double[] { value, next });
                    if (Math.Abs(ShapeGeometry2.SubtractRounded(value, next)) != ShapeGeometry2.RoundToPrecision(axis.MajorUnit(), digits))
                        continue;
                }

                // Forward mapping puts Minimum at the left edge. With the same numbers, value 2.5
                // maps to 100.
                float labelX = (float)(plotBounds.X + (value - axis.Minimum()) / (axis.Maximum() - axis.Minimum()) * plotBounds.Width);
                if (axis.LabelPosition != 0)
                {
                    if (AxisLabelLayout.IsIdentifierStart(valueKind))
                    {
                        value /= 100d;
                        numberFormat = "";
                    }
                    string labelText;
                    Color labelColor = labelStyle.TextColor();
                    value *= Math.Pow(10d, (double)(int)axis.GetLabelEditor().Owner());
                    if (useSourceFormat)
                    {
                        labelText = CellRenderer3.FormatValue(chart.GetFormatContext(), (object)value, numberFormat, isDate1904);
                        labelColor = CellRenderer3.ResolveColor((object)value, numberFormat, labelColor);
                    }
                    else
                    {
                        labelText = FormatCellValue(axis, (object)value);
                        labelColor = CellRenderer3.ResolveColor((object)value, labelStyle.NumberFormat(), labelColor);
                    }
                    RectangleF labelBounds = new RectangleF(labelX - halfWidth, labelTop, axis.LabelWidth, axis.LabelHeight - padding);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, labelStyle.RotationAngle(), labelStyle.GetFont(), labelColor, TextAlignment.Center, TextAlignment.Center);
                }
                DrawTickMarks(context, axis, isOpposite, labelX, axisY, plotBounds);
            }
        }

        // Major tick marks are drawn after all labels, spaced by TickInterval rather than by the
        // tick values.
        DrawLabelLine(context, axis, isOpposite, axisY, (float)plotBounds.X, (float)plotBounds.Right, plotBounds);
        labelEditor.Commit();
    }

    private static void DrawLabelLine(RenderContext2 context, AxisScale axis, bool isOpposite, float axisY, float left, float right, Rectangle plotBounds)
    {
        // With no major tick mark style, no ticks are drawn and the method returns.
        if (axis.MajorTickMark() == BorderStyle8.None)
            return;

        AxisScale ownerAxis = ResolveOwnerCell(axis);
        bool drawUp = false;
        bool drawDown = false;
        // Up means toward smaller y. Inside points up and outside points down; either is inverted
        // for the opposite axis, and inverted back when the owner axis is flipped. Cross always
        // draws both ways.
        switch (axis.MajorTickMark())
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
                if (ownerAxis.IsFlipped)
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
                if (ownerAxis.IsFlipped)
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

        // Converts the tick interval to pixels. With an interval of 2, a range of 10 and a width
        // of 200, the step is 40 px.
        float step = (float)(axis.TickInterval() / (axis.Maximum() - axis.Minimum()) * (right - left));
        float start;
        // A reversed axis starts at the right edge and steps left, so ticks line up with the
        // mirrored value mapping.
        if (axis.IsReversed())
        {
            start = right;
            step = -step;
        }
        else
        {
            start = left;
        }

        float tickX = start;
        // The do-while always draws the first tick. The loop stops when the step is zero or x
        // leaves the range from left to right. With a 200 px span and a 40 px step it draws six
        // ticks, assuming the float additions land exactly on the right edge.
        do
        {
            if (drawUp)
                axis.GetLineRenderer().DrawLine(tickX, axisY, tickX, axisY - axis.TickLength());
            if (drawDown)
                axis.GetLineRenderer().DrawLine(tickX, axisY, tickX, axisY + axis.TickLength());
            tickX += step;
        }
        while (step != 0 && left <= tickX && tickX <= right);
    }
    #endregion
}
